/*
 * Cycles random item sprites like a spinning slot until StopAnimation settles on a real item or on
 * an empty result. Start finds the child tk2dSprites named "Grade", "Icon" and "Class", then
 * builds the list of icon sprite names from the icon's collection that contain one of the listed
 * equipment prefixes. OnEnable starts LoopAnimation by name; every 0.1 seconds it shows a random
 * grade and icon and sets the class badge from the icon name. StopAnimation stops the coroutine by
 * the same name and shows item data from ItemDataManager, or "ResultNone" for item 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ItemLoopAnimation : MonoBehaviour
{
    private tk2dSprite grade;
    private tk2dSprite icon;
    private tk2dSprite job;

    private GameObject jobGO;
    private GameObject gradeGO;

    private List<string> LoopSpriteNameList = new List<string>();

    void Start()
    {
        tk2dSprite[] mSprites = GetComponentsInChildren<tk2dSprite>();
		
		foreach (tk2dSprite s in mSprites)
		{
			switch (s.name)
			{
			case "Grade" : 	grade = s;
                            gradeGO = grade.gameObject;
							break;
						
			case "Icon" : 	icon = s;
							break;
                            
            case "Class" :  job = s;
                            jobGO = job.gameObject;
                            break;
                            
			}
		}
		
		LoopSpriteNameList = new List<string>();
		
		// Requires a child sprite named "Icon"; names are matched with Contains, so any sprite
		// name holding one of these prefixes is collected.
		for(int i = 0; i < icon.Collection.inst.spriteDefinitions.Length; i++)
		{
			string name = icon.Collection.inst.spriteDefinitions[i].name;

			if(name.Contains("Comm_Ering")
				||name.Contains("Comm_HMed")
				||name.Contains("Comm_MMed")
				||name.Contains("Comm_Ring")
				||name.Contains("Fig_Amr")
				||name.Contains("Fig_Ohs")
				||name.Contains("Fig_Shd")
				||name.Contains("Fig_Ths")
				||name.Contains("Mag_Amr")
				||name.Contains("Mag_Spr")
				||name.Contains("Mag_Stf")
				||name.Contains("Thi_Amr")
				||name.Contains("Thi_Ktr")
				||name.Contains("Thi_Clw"))
                LoopSpriteNameList.Add(name);
		}
	}
	
	/// <summary>
	/// On the first enable Unity calls OnEnable before Start, so the coroutine's first pass sees
	/// gradeGO still null and skips drawing until the next 0.1 s tick.
	/// </summary>
	void OnEnable()
    {
        StartCoroutine("LoopAnimation");
	}
	
	IEnumerator LoopAnimation()
	{
        while(true)
        {
            if(gradeGO)
            {
                gradeGO.SetActive(true);
                grade.SetSprite("Grade0" + (NGUITools.RandomRange(1, 4)));
    
    			// Random.Range with int arguments excludes the upper bound, so the index runs from
    			// 0 to Count - 1; this needs at least one collected name.
    			icon.SetSprite(LoopSpriteNameList[Random.Range(0, LoopSpriteNameList.Count)]);

                string mTempName = icon.CurrentSprite.name;
                // Medicine icons hide the class badge; other icons choose it by the Fig, Mag or
                // Thi substring, and anything else, such as the Comm ring icons, gets "Grade
                // Comm".
                if (mTempName.Contains("Comm_HMed") || mTempName.Contains("Comm_MMed"))
                {
                    jobGO.SetActive(false);
                }
                else
                {
                    jobGO.SetActive(true);
                    if (mTempName.Contains("Fig"))
                    {
                        job.SetSprite("Grade Fig");
                    }
                    else if (mTempName.Contains("Mag"))
                    {
                        job.SetSprite("Grade Mag");
                    }
                    else if (mTempName.Contains("Thi"))
                    {
                        job.SetSprite("Grade Thi");
                    }
                    else
                    {
                        job.SetSprite("Grade Comm");
                    }
                }
            }
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public void StopAnimation(int itemNum)
	{
		// A coroutine started with a string name must be stopped with that same string, which is
		// why both calls use "LoopAnimation".
		StopCoroutine("LoopAnimation");
        
		if(itemNum == 0)
		{
			gradeGO.SetActive(false);
            jobGO.SetActive(false);
            
            icon.SetSprite("ResultNone");
		}
		else
		{
			ItemData.Item item = ItemDataManager.Instance.GetItem(itemNum);
		
			gradeGO.SetActive(true);

			// The grade enum becomes a two-digit suffix: grade 3 gives "Grade03", the same name
			// pattern the loop builds with "Grade0" plus a digit.
			grade.SetSprite("Grade" + string.Format("{0:D2}", (int)item.E_Grade));
			icon.SetSprite(item.Icon);

			string className;
			switch (item.E_Class)
			{
				case Constants.ItemEnum.E_ITEM_CLASS.Fighter:   className = "Grade Fig"; break;
				case Constants.ItemEnum.E_ITEM_CLASS.Magician: className = "Grade Mag"; break;

				case Constants.ItemEnum.E_ITEM_CLASS.Common:
					// Common items of the types listed in doesNotExisted_Grade get no badge; other
					// common items show "Grade Comm".
					if (doesNotExisted_Grade(item.E_Type))
					{
						className = null;
					}
					else
					{
						className = "Grade Comm";
					}
					break;
				
				case Constants.ItemEnum.E_ITEM_CLASS.Thief:    className = "Grade Thi"; break;
				default: className = null; break;
			}

			// A null class name, from those common types or from an unlisted class, hides the
			// badge object instead of setting a sprite.
			if (string.IsNullOrEmpty(className))
			{
				jobGO.SetActive(false);
			}
			else
			{
				jobGO.SetActive(true);
				job.SetSprite(className);
			}
		}
	}

	private bool doesNotExisted_Grade(Constants.ItemEnum.E_ITEM_TYPE type)
	{
		// True for potions, enhance, random box, usable and food types.
		return  type == Constants.ItemEnum.E_ITEM_TYPE.HPPotion ||
				type == Constants.ItemEnum.E_ITEM_TYPE.MPPotion ||
				type == Constants.ItemEnum.E_ITEM_TYPE.Enhance ||
				type == Constants.ItemEnum.E_ITEM_TYPE.RandomBox ||
				type == Constants.ItemEnum.E_ITEM_TYPE.Useable ||
				type == Constants.ItemEnum.E_ITEM_TYPE.Food;
	}
}
