/// <summary>
/// One winner in the world boss hall of fame (WORLDBOSS_LEGEND): a DWorldBossRank row, in its
/// wire order.
/// </summary>
public class DWorldBossLegend : DWorldBossRank
{
}
