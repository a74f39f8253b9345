/*
 * Mutable reward row: type, value range, gift type, item and count.
 */
namespace WorldBossReward
{
  public class WorldBossRewardData
  {
    public E_WorldBossReewardType RewardType;
    public int Min;
    public int Max;
    public byte GiftType;
    public int Item;
    public int ItemCount;
  }
}
