/*
 * Value struct pairing two fame integers; a default instance holds zero in both.
 */
using UnityEngine;

public struct FloorFameData
{
	public int Fame;
	public int ClearFame;
}
