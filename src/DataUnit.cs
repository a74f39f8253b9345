/// <summary>
/// How a table value is read: a whole number, a flag, text, or a rate in percent or per mille.
/// </summary>
public enum DataUnit
{
	INTEGER,
	BOOLEAN,
	STRING,
	PERCENT,
	PERMILLE,
}
