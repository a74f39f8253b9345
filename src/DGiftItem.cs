/*
 * Holds one gift: its type byte, gift string and item count.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DGiftItem
{
	public byte gift_type;
	public string gift;
	public short item_count;

	public DGiftItem() {}
}
