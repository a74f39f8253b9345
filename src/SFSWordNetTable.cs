/// <summary>
/// Keys of the values in the dungeon and arena messages.
/// </summary>
public static class SFSWordNetTable
{
	public const string word_1 = "1";
	public const string word_2 = "2";
	public const string word_3 = "3";
	public const string word_4 = "4";
	public const string word_5 = "5";
	public const string word_6 = "6";
	public const string word_7 = "7";
	public const string word_8 = "8";
	public const string word_9 = "9";
	public const string word_10 = "10";
	public const string word_11 = "11";
	public const string word_r = "r";
	public const string word_s = "s";
	public const string word_z1 = "z1";
}
