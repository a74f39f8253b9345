/*
 * Fills one row of the match history list. Awake attaches the row to the grid of the league info
 * window, so LeagueUIManager and its info window must exist before the row is instantiated; it
 * also caches the row's sprites and labels. SetMatchData maps the record's attack and win values
 * to the two enums, sets the battle side before the result because the result text depends on it,
 * and fills in the name and medal.
 */
using static Constants;
using Sfs2X.Entities.Data;
using UnityEngine;

public class MatchListData : MonoBehaviour
{
    /// <summary>
    /// The values 0 and 1 match the numeric values whose string form SetMatchData passes to ToEnum;
    /// the same holds for E_RecordMode.
    /// </summary>
    public enum E_BattleMode
    {
        Defence  = 0,
        Attack = 1,
    }

    public enum E_RecordMode
    {
        Lose    = 0,
        Win     = 1,
    }

    private UISprite    spriteMedalIcon;
    private UISprite    spriteBattleIcon;
    private UISprite    spriteRecordIcon;

    private UILabel     labelName;
    private UILabel     labelBattleName;
    private UILabel     labelRecord;

    private Transform   myTransform;
    private GameObject  myGameObject;

    private DLeagueHistory matchData;

    /// <summary>
    /// Defaults to Attack, so SetRecord called before SetBattle uses the attack wording.
    /// </summary>
    private E_BattleMode battleMode = E_BattleMode.Attack;
    public UILabel LabelName { get { return labelName; } }


    void Awake()
    {
        myTransform = transform;
        myGameObject = gameObject;

        // Scale and local position are reset after reparenting so the row takes the grid's layout.
        myTransform.parent = LeagueUIManager.Instance.m_LeagueInfoWindow.UIGridTF;
        myTransform.localScale = Vector3.one;
        myTransform.localPosition = Vector3.zero;

        spriteMedalIcon     = myTransform.FindChild("Icon Medal").GetComponent<UISprite>();
        spriteBattleIcon    = myTransform.FindChild("Battle").FindChild("Icon Battle").GetComponent<UISprite>();
        spriteRecordIcon    = myTransform.FindChild("Record").FindChild("Icon Record").GetComponent<UISprite>();

        labelName           = myTransform.FindChild("Label Name").GetComponent<UILabel>();
        labelBattleName     = myTransform.FindChild("Battle").FindChild("Label Battle Name").GetComponent<UILabel>();
        labelRecord         = myTransform.FindChild("Record").FindChild("Label Record").GetComponent<UILabel>();
    }

    public void SetActive(bool active)
    {
        myGameObject.SetActive(active);
    }

    public void SetBattle(E_BattleMode mode)
    {
        battleMode = mode;

        // A value outside the two cases leaves the icon and label as they were.
        switch (battleMode)
        {
            case E_BattleMode.Attack:
            {
                spriteBattleIcon.spriteName = "Icon Attack";
                labelBattleName.text        = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A313);
                break;
            }
            case E_BattleMode.Defence:
            {
                spriteBattleIcon.spriteName = "Icon Defence";
                labelBattleName.text        = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A314);
                break;
            }
        }
    }


    public void SetRecord(E_RecordMode mode)
    {
        // Win and loss each use one icon for both sides; only the localised text differs by
        // battleMode.
        switch (mode)
        {
            case E_RecordMode.Win:
            {
                if (battleMode == E_BattleMode.Attack)
                {
                    labelRecord.text        = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A315); // win
                    spriteRecordIcon.spriteName = "Icon Win";
                }
                else
                {
                    labelRecord.text        = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A316); // win
                    spriteRecordIcon.spriteName = "Icon Win";
                }
                break;
            }
            case E_RecordMode.Lose:
            {
                if (battleMode == E_BattleMode.Attack)
                {
                    labelRecord.text        = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A317); // loss
                    spriteRecordIcon.spriteName = "Icon Lose";
                }
                else
                {
                    labelRecord.text        = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A318); // loss
                    spriteRecordIcon.spriteName = "Icon Lose";
                }
                break;
            }
        }
    }

    public void SetMatchData(DLeagueHistory data, LeagueListData leagueData)
    {
        matchData = data;

        SetBattle(Constants.ToEnum<E_BattleMode>(matchData.attack.ToString()));
        SetRecord(Constants.ToEnum<E_RecordMode>(matchData.win.ToString()));
        labelName.text              = leagueData.LeagueData.name;
        // The league level is zero-padded to three digits, so level 7 gives the sprite name
        // Lea_Cla_007. MakePixelPerfect then sizes the sprite to that image.
        spriteMedalIcon.spriteName  = "Lea_Cla_" + leagueData.LeagueData.league_level.ToString("000");
        spriteMedalIcon.MakePixelPerfect();
    }
}
