/*
 * Data types for trial tower results, rankings and stages, each built as a pair: a helper with
 * public lowercase fields, and a class that copies them into properties with private setters, so
 * its values are fixed once built. Every read-only class also has a constructor that copies
 * another instance field by field. Strings are shared by reference rather than duplicated.
 */
namespace TrialTowerNamespace
{
  using UnityEngine;

  /// <summary>
  /// Mutable source for DCharTrialTower; the constructor reads its fields and keeps no reference to
  /// the helper itself.
  /// </summary>
  public class DCharTrialTowerHelper
  {
    public short quest_id;
    public int  total_score;
  }

  public class DCharTrialTower
  {
    /// <summary>
    /// A null helper or source throws NullReferenceException at the first field read; the same
    /// holds for each constructor in this namespace.
    /// </summary>
    public DCharTrialTower(DCharTrialTowerHelper helper)
    {
      this.QuestID    = helper.quest_id;
      this.TotalScore = helper.total_score;
    }
    
    public DCharTrialTower(DCharTrialTower data)
    {
      this.QuestID    = data.QuestID;
      this.TotalScore = data.TotalScore;
    }

    public short QuestID { get; private set; }
    public int  TotalScore { get; private set; }
  }

  public class DTrialTowerRankSimpleHelper
  {
    public int    ranking;
    public string name;
    public int    total_score;
  }

  /// <summary>
  /// One ranking entry: position, name and total score.
  /// </summary>
  public class DTrialTowerRankSimple
  {
    public DTrialTowerRankSimple(DTrialTowerRankSimpleHelper helper)
    {
      this.Ranking    = helper.ranking;
      this.Name       = helper.name;
      this.TotalScore = helper.total_score;
    }
    
    public DTrialTowerRankSimple(DTrialTowerRankSimple data)
    {
      this.Ranking    = data.Ranking;
      this.Name       = data.Name;
      this.TotalScore = data.TotalScore;
    }

    public int    Ranking { get; private set; }
    public string Name { get; private set; }
    public int    TotalScore { get; private set; }
  }

  public class DTrialTowerStageHelper
  {
    public short  quest_id;
    public int    game_count;
    public int    defense_fail;
    public string name;
    public byte   level;
    public byte   job;
    public string guild_name;
    public string img_url;
  }

  /// <summary>
  /// Full stage record; DTrialTowerStageSimple carries a subset of the same fields: quest, name,
  /// job, game count and image URL.
  /// </summary>
  public class DTrialTowerStage
  {
    public DTrialTowerStage(DTrialTowerStageHelper helper)
    {
      this.QuestID     = helper.quest_id;
      this.GameCount   = helper.game_count;
      this.DefenseFail = helper.defense_fail;
      this.Name        = helper.name;
      this.Level       = helper.level;
      this.Job         = helper.job;
      this.GuildName   = helper.guild_name;
      this.ImgUrl      = helper.img_url;
    }
    
    /// <summary>
    /// The copy is a separate object, and since setters are private neither it nor the source can
    /// be changed afterwards from outside the class.
    /// </summary>
    public DTrialTowerStage(DTrialTowerStage data)
    {
      this.QuestID     = data.QuestID;
      this.GameCount   = data.GameCount;
      this.DefenseFail = data.DefenseFail;
      this.Name        = data.Name;
      this.Level       = data.Level;
      this.Job         = data.Job;
      this.GuildName   = data.GuildName;
      this.ImgUrl      = data.ImgUrl;
    }

    public short  QuestID { get; private set; }
    public int    GameCount { get; private set; }
    public int    DefenseFail { get; private set; }
    public string Name { get; private set; }
    public byte   Level { get; private set; }
    public byte   Job { get; private set; }
    public string GuildName { get; private set; }
    public string ImgUrl { get; private set; }
  }

  public class DTrialTowerStageSimpleHelper
  {
    public short  quest_id;
    public string name;
    public byte   job;
    public int    game_count;
    public string img_url;
  }

  /// <summary>
  /// Reduced stage record without defense failures, level or guild name.
  /// </summary>
  public class DTrialTowerStageSimple
  {
    public DTrialTowerStageSimple(DTrialTowerStageSimpleHelper helper)
    {
      this.QuestID    = helper.quest_id;
      this.Name       = helper.name;
      this.Job        = helper.job;
      this.GameCount  = helper.game_count;
      this.ImgUrl     = helper.img_url;
    }
    
    public DTrialTowerStageSimple(DTrialTowerStageSimple data)
    {
      this.QuestID    = data.QuestID;
      this.Name       = data.Name;
      this.Job        = data.Job;
      this.GameCount  = data.GameCount;
      this.ImgUrl     = data.ImgUrl;
    }

    public short  QuestID { get; private set; }
    public string Name { get; private set; }
    public byte   Job { get; private set; }
    public int    GameCount { get; private set; }
    public string ImgUrl { get; private set; }
  }
}
