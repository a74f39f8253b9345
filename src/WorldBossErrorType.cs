public enum WorldBossErrorType
{
}
