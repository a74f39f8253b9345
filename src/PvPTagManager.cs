/*
 * Declares a singleton for PvP tag matching, whose send method, event hooks and Unity lifecycle
 * callbacks currently do nothing.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using static Constants;

/// <summary>
/// PvP 태그
/// </summary>
public class PvPTagManager : NonCreateSingleton<PvPTagManager>
{
    public void SendMatchPvPTag(int userMaxCount, bool isVIP, int friendCID, int friendUID,
                            int itemAttackCount, int itemDefenseCount, int itemHPCount)
    {
    }

    private void AddEvent()
    {
    }

    private void RemvoeEvent()
    {
    }

    void Awake()
    {

    }

    void Start()
    {
      
    }

    void OnDestroy()
    {
    }
}
