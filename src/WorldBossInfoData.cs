using System;

public class WorldBossInfoData
{
}
