/*
 * Drives recipe crafting. A chosen recipe fills up to three ingredient slots and a result slot,
 * the player confirms a quantity in the popup window, and the server's answer is animated before
 * the same recipe is registered again. RegisterRecipe reads owned counts from the inventory.
 * onClickedMaking uses makeItemCheck to work out how many can be made and opens the popup, which
 * calls MakeItem back with the chosen amount. MakeItem stores makeCount so onResponseMakeItem and
 * PlayAnimation can tell a single make from a batch, and ReceiveEvent sets a flag that the
 * single-make animation polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
    using Sfs2X.Entities.Data;

    public class UsableShopMakingWindow : WindowObject
    {
        public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;
        /// <summary>
        /// Numbered from 1 so that the value appended to "EF_Gage_0" names a clip, from
        /// "EF_Gage_01" for NOT_BAD to "EF_Gage_04" for PERFECT; the disassembly window uses the
        /// same numbers.
        /// </summary>
        public enum E_RecipeSucessType
        {
            NOT_BAD = 1,
            GOOD,
            GREATE,
            PERFECT
        }

        /// <summary>
        /// The constructor adds exactly three slots, and indices 0 to 2 line up with the recipe's
        /// ItemID1 to ItemID3.
        /// </summary>
        List<InventoryItemInfo> IngredientList = new List<InventoryItemInfo>(3);

        InventoryItemInfo ItemResult = null;
        /// <summary>
        /// The recipe entry the player clicked; it is marked Processed while registered and set
        /// back to None by Init.
        /// </summary>
        InventoryItemInfo clickedInfo = null;
        GameObject uiMaking = null;
        Animation gageAni = null;
        Animation numberAni = null;
        ButtonAdvancedHelper btnMaking;
        Collider col;

        RecipeData recipeData;

        /// <summary>
        /// Quantity of the last request; it is set in MakeItem and read when the response arrives.
        /// </summary>
        int makeCount;
        /// <summary>
        /// Set by ReceiveEvent and cleared by the single-make branch of PlayAnimation once the
        /// result count is shown.
        /// </summary>
        bool isReceiveEvent = false;

        public UsableShopMakingWindow(GameObject uiMaking)
        {
            this.uiMaking = uiMaking;
            Transform tr_making = uiMaking.transform;

            btnMaking = new ButtonAdvancedHelper(tr_making.FindChild("Btn Making").gameObject, "BtnGreen", "BtnGray");
            btnMaking.onClick += onClickedMaking;
            btnMaking.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A634);

            gageAni = tr_making.FindChild("Gage").gameObject.GetComponent<Animation>();

            GameObject obj = tr_making.FindChild("Ingredient 01").gameObject;
            // Clicking any ingredient opens the item info window for that slot.
            UIEventListener.Get(obj).onClick = onClickedRecipeItem;
            IngredientList.Add(obj.AddComponent<InventoryItemInfo>());

            obj = tr_making.FindChild("Ingredient 02").gameObject;
            UIEventListener.Get(obj).onClick = onClickedRecipeItem;
            IngredientList.Add(obj.AddComponent<InventoryItemInfo>());

            obj = tr_making.FindChild("Ingredient 03").gameObject;
            UIEventListener.Get(obj).onClick = onClickedRecipeItem;
            IngredientList.Add(obj.AddComponent<InventoryItemInfo>());

            foreach (var ingredient in IngredientList)
                ingredient.IsShowPrice = false;

            tr_making = tr_making.FindChild("Item Result");
            ItemResult = tr_making.gameObject.AddComponent<InventoryItemInfo>();
            // Clicking the result slot asks for confirmation before clearing the recipe.
            UIEventListener.Get(tr_making.gameObject).onClick = onClickedUnRegister;
            numberAni = tr_making.GetComponent<Animation>();

            col = uiMaking.GetComponent<Collider>();
        }


        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiMaking.SetActive(show);
            if(show){
                btnMaking.SetButtonEnable(false);
                Init();
            }

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
        }

        public void RegisterRecipe(RecipeData data, InventoryItemInfo clickedInfo)
        {
            // Init runs first, so the entry clicked before returns to None before the new one is
            // marked; the parameters keep their references even though Init nulls the fields.
            Init();

            this.clickedInfo = clickedInfo;
            recipeData = data;

            // 등록된 제작서 표시
            clickedInfo.e_RemarkType = InventoryItemInfo.E_RemarkType.Processed;

            UserItemData item;

            // Each slot gets the owned count and the recipe's required count; an ingredient
            // missing from the inventory shows an owned count of 0.
            if(InventoryManager.Instance.FindItem(this.recipeData.ItemID1, out item, Constants.InvenEnum.E_InvenItemMode.Common))
            {
                this.IngredientList[0].SetItem(this.recipeData.ItemID1, item.ItemCount, this.recipeData.ItemCount1);
            }
            else
            {
                this.IngredientList[0].SetItem(this.recipeData.ItemID1, 0, this.recipeData.ItemCount1);
            }

            // An ID of 0 marks an unused second or third slot, which is disabled instead of
            // filled; the first slot has no such check.
            if(this.recipeData.ItemID2 == 0)
            {
                this.IngredientList[1].IsDisable = true;
            }
            else if(InventoryManager.Instance.FindItem(this.recipeData.ItemID2, out item, Constants.InvenEnum.E_InvenItemMode.Common))
            {
                this.IngredientList[1].SetItem(this.recipeData.ItemID2, item.ItemCount, this.recipeData.ItemCount2);
            }
            else
            {
                this.IngredientList[1].SetItem(this.recipeData.ItemID2, 0, this.recipeData.ItemCount2);
            }

            if(this.recipeData.ItemID3 == 0)
            {
                this.IngredientList[2].IsDisable = true;
            }
            else if(InventoryManager.Instance.FindItem(this.recipeData.ItemID3, out item, Constants.InvenEnum.E_InvenItemMode.Common))
            {
                this.IngredientList[2].SetItem(this.recipeData.ItemID3, item.ItemCount, this.recipeData.ItemCount3);
            }
            else
            {
                this.IngredientList[2].SetItem(this.recipeData.ItemID3, 0, this.recipeData.ItemCount3);
            }


            ItemResult.SetItem(this.recipeData.ResultID);
            ItemResult.IsDisable = true;
            // The result label starts at "0" and is raised only by PlayAnimation.
            ItemResult.m_ItemUIObject.NumberLabel.text = "0";
            btnMaking.SetButtonEnable(true);
        }

        /// <summary>
        /// Registers the stored recipe again so owned counts are read anew; it does nothing when no
        /// recipe is registered.
        /// </summary>
        public void RegisterRecipe()
        {
            if(clickedInfo == null || recipeData == null)
            {
                return;
            }

            this.RegisterRecipe(recipeData, clickedInfo);
        }

        private void Init()
        {
            ItemResult.IsDisable = false;
            ItemResult.IsEnable= false;
            btnMaking.SetButtonEnable(false);

            foreach(var ingredient in IngredientList)
                ingredient.IsEnable = false;
            // The collider stays on from MakeItem until the completion box's OK callback or a
            // failure.
            col.enabled = false;

            if(clickedInfo != null)
            {
                clickedInfo.e_RemarkType = InventoryItemInfo.E_RemarkType.None;
            }

            clickedInfo = null;
            recipeData = null;
        }

        void onClickedMaking(GameObject go)
        {
            int count;
            // The popup opens only when every used ingredient covers at least one make; count
            // becomes the popup's upper limit.
            if (makeItemCheck(out count))
            {
                SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
                UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopPopupWindow.ShowWindow(recipeData, count);
            }
            else
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A856));
            }
        }

        void onClickedUnRegister(GameObject go)
        {
            // 확인메시지 출력
            GlobalMessageBox.Show(
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A804), 
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A225), 
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A174), 
                (GameObject yes) =>
                {
                    Init();
                    UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopContentWindow.UpdateData();
                }
            );			
        }

        bool makeItemCheck(out int count)
        {
            bool ret = true;
            List<int> possibleMakingCount = new List<int>(3);
            count = 0;

            UserItemData item;
            int tempCount;

            if (InventoryManager.Instance.FindItem(recipeData.ItemID1, out item, Constants.InvenEnum.E_InvenItemMode.Common))
            {
                // Integer division gives how many makes this ingredient covers: owning 7 with 2
                // required gives 3, and owning fewer than required gives 0 and fails the check.
                tempCount = item.ItemCount / recipeData.ItemCount1;
                possibleMakingCount.Add(tempCount);
                if(tempCount <= 0)
                {
                    ret = false;	
                }
            }
            else
            {
                ret = false;	
            }

            // Slots two and three are checked only when their ID is nonzero, matching how
            // RegisterRecipe disables them.
            if(recipeData.ItemID2 != 0)
            {
                if (InventoryManager.Instance.FindItem(recipeData.ItemID2, out item, Constants.InvenEnum.E_InvenItemMode.Common))
                {
                    tempCount = item.ItemCount / recipeData.ItemCount2;
                    possibleMakingCount.Add(tempCount);
                    if(tempCount <= 0)
                    {
                        ret = false;	
                    }
                }
                else
                {
                    ret = false;	
                }
            }

            if(recipeData.ItemID3 != 0)
            {
                if (InventoryManager.Instance.FindItem(recipeData.ItemID3, out item, Constants.InvenEnum.E_InvenItemMode.Common))
                {
                    tempCount = item.ItemCount / recipeData.ItemCount3;
                    possibleMakingCount.Add(tempCount);
                    if(tempCount <= 0)
                    {
                        ret = false;	
                    }
                }
                else
                {
                    ret = false;	
                }
            }

            if(ret)
            {
                // After sorting, the first entry is the smallest, so the ingredient that runs out
                // first sets the count: covers of 3, 5 and 250 give 3.
                possibleMakingCount.Sort();
                count = possibleMakingCount[0];

                // Counts above 99 are capped, so the popup never offers more than 99.
                if(count > 99)
                {
                    count = 99;
                }
            }

            return ret;
        }

        public void MakeItem(int makeCount)
        {
            // 제조하기 버튼 클릭시 인벤에 들어갈 공간이 있는지 확인해야 한다.
            if (InventoryManager.Instance.IsItemAddAble(Constants.InvenEnum.E_InvenItemMode.Common, recipeData.ResultID, false) == true)
            {
                // Reached only when IsItemAddAble reports room for the result item; otherwise the
                // method returns with no request and no message.
                ItemResult.IsDisable = false;
                col.enabled = true;

                gageAni.Play("EF_Gage_Start");
                // A batch queues the fast loop clip, which PlayAnimation later ends with
                // "EF_Gage_Fast_End"; a single make queues the normal loop.
                if(makeCount > 1)
                {
                    gageAni.PlayQueued("EF_Gage_Fast_Loop");
                }
                else
                {
                    gageAni.PlayQueued("EF_Gage_Loop");
                }

                // 서버 요청
                var sfsObject = SFSObject.NewInstance();
                // Sends the recipe ID, the quantity as a short under "2", and a fixed byte 0 under
                // "3".
                sfsObject.PutShort("1", recipeData.RecipeID);
                sfsObject.PutShort("2", (short)makeCount);
                sfsObject.PutByte("3", 0);
                Protocol.RECIPE_MAKE.Send(onResponseMakeItem, sfsObject);

                // Stored only after the send, then read again in onResponseMakeItem.
                this.makeCount = makeCount;
            }
        }

        void onResponseMakeItem(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                var type = UsableShopMakingWindow.E_RecipeSucessType.NOT_BAD;
                int result = 0;
                int ItemCount = 0;

                // Key "2" holds the number of items produced, which the result label and the
                // completion message show.
                ItemCount = sfsObject.GetShort("2");
                // For a single make, the first nonzero byte among keys "3" to "6" decides the
                // grade: "3" keeps NOT_BAD, "4" gives GOOD, "5" GREATE and "6" PERFECT; if all
                // four are zero the type ends as PERFECT. A batch keeps NOT_BAD, which the batch
                // animation does not use.
                if(this.makeCount == 1)
                {
                    result = sfsObject.GetByte("3");
                    if(result == 0)
                    {
                        result = sfsObject.GetByte("4");
                        type = UsableShopMakingWindow.E_RecipeSucessType.GOOD;
                    }
                    if(result == 0)
                    {
                        result = sfsObject.GetByte("5");
                        type = UsableShopMakingWindow.E_RecipeSucessType.GREATE;
                    }
                    if(result == 0)
                    {
                        result = sfsObject.GetByte("6");
                        type = UsableShopMakingWindow.E_RecipeSucessType.PERFECT;
                    }
                }

                // Optional item updates under "7" are applied to local item data before the
                // animation starts.
                if (sfsObject.ContainsKey("7"))
                {
                    var itemList = sfsObject.GetSFSArray("7");
                    for (int i = 0; i < itemList.Count; ++i)
                    {
                        var item = new DItemUpdate();
                        SFSObjectUtil.setSFSObjectToObjectData(itemList.GetSFSObject(i), item);
                        item.UpdateHelper();
                    }
                }

                // The coroutine runs on the UI manager because this class is not a component;
                // isLoop is true for any quantity above one.
                UIManagerBase<UsableShopUIManager>.Instance.StartCoroutine(PlayAnimation(ItemCount, type, this.makeCount > 1));

                if (onQuestUpdate != null)
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Making, null);
            } 
            else 
            {
                // On failure the gage stops and Init clears the recipe, so the player has to
                // select it again.
                GlobalMessageBox.Show(rCode.Message,string.Empty,null);
                gageAni.Stop();

                Init();
            }
        }

        IEnumerator PlayAnimation(int itemCount, UsableShopMakingWindow.E_RecipeSucessType type, bool isLoop)
        {
            while (gageAni.IsPlaying("EF_Gage_Start"))
                yield return null;

            // For a batch, the label counts up over 3 seconds as floor(itemCount * elapsed / 3):
            // with 30 items, 1.5 seconds shows 15.
            if(isLoop)
            {
                numberAni.Play();

                float time = 3.0f;
                float deltaTime = 0.0f;

                while (deltaTime < time)
                {
                    deltaTime += Time.deltaTime;
                    ItemResult.m_ItemUIObject.NumberLabel.text = ((int)(itemCount * deltaTime / time)).ToString();
                    yield return null;
                }

                numberAni.Stop();
                // After the count-up, the fast end clip replaces the loop, and the message waits
                // until that clip finishes.
                gageAni.Play("EF_Gage_Fast_End");

                while (gageAni.isPlaying)
                    yield return null;
            }
            else
            {
                // A single make plays the grade clip; the label shows the count only if
                // ReceiveEvent is called during that clip, so without the call it stays at "0".
                gageAni.Play("EF_Gage_0" + (int)type);
                while (gageAni.isPlaying)
                {
                    if (isReceiveEvent)
                    {
                        isReceiveEvent = false;
                        ItemResult.m_ItemUIObject.NumberLabel.text = itemCount.ToString();
                    }

                    yield return null;
                }
            }

            // 제조 완료 메시지 출력
            GlobalMessageBox.Show(
                ItemDataManager.Instance.GetItem(ItemResult.ItemCode).Name + " " + itemCount + (isLoop ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A720) : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A721)), 
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23), 
                (GameObject ok) =>
                {
                    // After a successful make, this OK callback is the only place the collider is
                    // turned off.
                    col.enabled = false;
                }
            );

            // Runs as soon as the box is shown, without waiting for OK, so ingredient counts are
            // read again after the item updates were applied.
            this.RegisterRecipe();
        }

        /// <summary>
        /// Only sets the flag; the single-make branch of PlayAnimation reads it on its next frame.
        /// </summary>
        public void ReceiveEvent()
        {
            isReceiveEvent = true;
        }

        void onClickedRecipeItem(GameObject go)
        {
            // Opens the info window in DisableProcess mode with the clicked slot's item.
            UIManagerBase<UsableShopUIManager>.Instance.m_ItemInfoWindow.ShowWindow(E_ButtonMode.DisableProcess, go.GetComponent<InventoryItemInfo>());
        }
    }
}
