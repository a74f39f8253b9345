/*
 * Plain data holder for an NPC dialog entry; the constructor creates both integer lists empty so
 * callers can add straight away.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCDialogType {

    public int UseShop;
    public string NpcDialog;
    public List<int> ItemTypeCode;
    public List<int> ItemTypeGrade;
    public int ItemCost;
    public bool ItemBuy;
    public bool InfoExit;

	public NPCDialogType()
    {
        ItemTypeGrade = new List<int>();
        ItemTypeCode = new List<int>();
    }
 }
