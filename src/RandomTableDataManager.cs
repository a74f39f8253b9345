/// <summary>
/// A table of random values that every client of a multiplayer dungeon holds alike. The room's
/// shared seed sets the read position (SetIndex), so all clients then read the same values in
/// the same order. The table is made with a fixed generator, the same on every client.
/// </summary>
public class RandomTableDataManager
{
	public const int TableSize = 1000;

	private static RandomTableDataManager instance;

	private readonly float[] table = new float[TableSize];
	private int index;

	private RandomTableDataManager()
	{
		// Linear congruential generator with a fixed start (the common 1103515245 / 12345 one).
		uint state = 20140101u;
		for (int i = 0; i < TableSize; i++)
		{
			state = unchecked(state * 1103515245u + 12345u);
			table[i] = ((state >> 8) & 0xFFFFFFu) / 16777216f;
		}
	}

	public static RandomTableDataManager Instance
	{
		get
		{
			if (instance == null)
				instance = new RandomTableDataManager();
			return instance;
		}
	}

	/// <summary>The position of the next value read.</summary>
	public int Index
	{
		get { return index; }
	}

	/// <summary>Sets the read position from a seed (any int; wrapped into the table).</summary>
	public void SetIndex(int seed)
	{
		index = ((seed % TableSize) + TableSize) % TableSize;
	}

	/// <summary>The next value, 0 (inclusive) to 1 (exclusive).</summary>
	public float NextValue()
	{
		float value = table[index];
		index = (index + 1) % TableSize;
		return value;
	}

	/// <summary>The next value as an int from min (inclusive) to max (exclusive).</summary>
	public int Range(int min, int max)
	{
		if (max <= min)
			return min;
		int value = min + (int)(NextValue() * (max - min));
		return value < max ? value : max - 1;
	}
}
