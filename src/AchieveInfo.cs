using System;

public class AchieveInfo
{
}
