/*
 * Enum-style class whose single value, WORLD_BOSS_01, pairs key 0 with two sprite names and a
 * localization key; lookups delegate to EnhancedEnum.EnumBaseType.
 */
using System.Collections.ObjectModel;

public class WorldBossType : EnhancedEnum.EnumBaseType<WorldBossType>
{
  public readonly string SpriteName;
  public readonly string SpriteName_Bar;

  public readonly Constants.Localize.E_LocalizeKey descKey;

  public static readonly WorldBossType WORLD_BOSS_01 = new WorldBossType(0, Constants.Localize.E_LocalizeKey.A452, "bossImage", "HP Elga");

  /// <summary>
  /// Private, so only the static fields create values; the base name is left empty.
  /// </summary>
  WorldBossType(int key, Constants.Localize.E_LocalizeKey descKey, string spriteName, string spriteName_Bar) : base(key, string.Empty)
  {
    this.SpriteName = spriteName;
    this.SpriteName_Bar = spriteName_Bar;
    this.descKey = descKey;
  }

  public string Value
  {
    get
    {
      return GetDesc();
    }
  }

  public static new ReadOnlyCollection<WorldBossType> GetValues()
  {
    return EnhancedEnum.EnumBaseType<WorldBossType>.GetBaseValues();
  }

  public static WorldBossType GetByKey(int key)
  {
    return EnhancedEnum.EnumBaseType<WorldBossType>.GetBaseByKey(key);
  }

  /// <summary>
  /// Looked up on each call rather than stored; Value returns the same string.
  /// </summary>
  public string GetDesc()
  {
    return NGUILocalization.instance.Get(this.descKey);
  }
}
