using System;

/// <summary>
/// Frees memory after a screen or a character is torn down.
/// </summary>
public static class GCCollect
{
	public static void Collect()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}
}
