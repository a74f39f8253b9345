/*
 * Shows what a disassembly yields: up to three soul stacks, one per E_SoulGrade, each with a line
 * of text. The constructor finds the exit button, the three item slots and the labels, and works
 * out slot positions for one, two or three results. ShowWindow with a grade-to-count dictionary
 * opens the window, enables and centers that many slots, and fills them in the dictionary's
 * enumeration order. The exit button hides the window again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Window
{
    public class UsableShopDisassembleResultWindow : WindowObject
    {
        public enum E_SoulGrade
        {
            Low,
            Mid,
            High,
        }

        GameObject uiDisassemble;

        private ButtonAdvancedHelper btnExit;

        UILabel labelDescription;

        UILabel labelTitle;

        /// <summary>
        /// Centre position taken from the first slot's original y and z with x = 0. Two results sit
        /// at x = -40 and 40; three sit at -80, 0 and 80.
        /// </summary>
        Vector3 oneVector;

        List<InventoryItemInfo> itemList = new List<InventoryItemInfo>(3);

        List<Transform> itemTFList = new List<Transform>(3);

        List<Vector3> twoVectorList = new List<Vector3>(2);

        List<Vector3> threeVectorList = new List<Vector3>(3);

        public UsableShopDisassembleResultWindow(GameObject uiDisassembleResult)
        {
            uiDisassemble = uiDisassembleResult;

            Transform tr = uiDisassembleResult.transform;

            btnExit = new ButtonAdvancedHelper(tr.FindChild("Btn Exit").gameObject);

            btnExit.onClick = this.onClickedExit;
            btnExit.ButtonImage = "BtnGreen";
            btnExit.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23);


            // From here on, every lookup, including both labels, is relative to the Items child.
            tr = tr.FindChild("Items");

            itemTFList.Add(tr.FindChild("Item01"));
            itemTFList.Add(tr.FindChild("Item02"));
            itemTFList.Add(tr.FindChild("Item03"));

            itemList.Add(itemTFList[0].gameObject.AddComponent<InventoryItemInfo>());
            itemList.Add(itemTFList[1].gameObject.AddComponent<InventoryItemInfo>());
            itemList.Add(itemTFList[2].gameObject.AddComponent<InventoryItemInfo>());


            labelDescription = tr.FindChild("Label Description").GetComponent<UILabel>();
            labelTitle = tr.FindChild("Label Title").GetComponent<UILabel>();
            labelTitle.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A798);


            // Read before any slot is moved, so the stored y and z come from the original layout.
            Transform firstTF = itemList[0].transform;
            var vector = new Vector3(0, firstTF.localPosition.y, firstTF.localPosition.z);
            oneVector = vector;

            twoVectorList.Add(new Vector3(-40, oneVector.y, oneVector.z));
            twoVectorList.Add(new Vector3(40, oneVector.y, oneVector.z));

            threeVectorList.Add(new Vector3(-80, oneVector.y, oneVector.z));
            threeVectorList.Add(new Vector3(0, oneVector.y, oneVector.z));
            threeVectorList.Add(new Vector3(80, oneVector.y, oneVector.z));
        }

        public override void ShowWindow(bool show)
        {
            this.uiDisassemble.SetActive(show);

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
        }

        public override void Destroy()
        {
        }

        public void ShowWindow(Dictionary<E_SoulGrade, int> soulCountDic)
        {
            ShowWindow(true);

            // A dictionary keyed by the three-value E_SoulGrade holds at most three entries. With
            // no entries, the slots keep whatever state they had before.
            switch(soulCountDic.Count)
            {
                case 1:
                    itemList[0].IsEnable = true;
                    itemTFList[0].localPosition = oneVector;
                    itemList[1].IsEnable = false;
                    itemList[2].IsEnable = false;
                    break;
                case 2:
                    itemList[0].IsEnable = true;
                    itemTFList[0].localPosition = twoVectorList[0];
                    itemList[1].IsEnable = true;
                    itemTFList[1].localPosition = twoVectorList[1];
                    itemList[2].IsEnable = false;
                    break;
                case 3:
                    itemList[0].IsEnable = true;
                    itemTFList[0].localPosition = threeVectorList[0];
                    itemList[1].IsEnable = true;
                    itemTFList[1].localPosition = threeVectorList[1];
                    itemList[2].IsEnable = true;
                    itemTFList[2].localPosition = threeVectorList[2];
                    break;
            }

            // 재료 설정, 설명
            StringBuilder sb = new StringBuilder();

            int index = 0;
            // index counts entries, so the n-th entry fills slot n; since the only keys are the
            // three grades, index never goes past the last slot.
            foreach(var kvp in soulCountDic)
            {
                // Line breaks go only between entries, so two grades produce two lines with no
                // trailing break.
                if (index != 0)
                    sb.AppendLine();

                switch(kvp.Key)
                {
                    case E_SoulGrade.Low:
                        // Each grade shows a fixed item code with its count and a database id of
                        // 0, and appends its localized format filled in with that count.
                        itemList[index].SetItem(326200600, kvp.Value, 0L);
                        sb.AppendFormat(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A799), kvp.Value);
                        break;
                    case E_SoulGrade.Mid:
                        itemList[index].SetItem(326300600, kvp.Value, 0L);
                        sb.AppendFormat(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A800), kvp.Value);
                        break;
                    case E_SoulGrade.High:
                        itemList[index].SetItem(326400600, kvp.Value, 0L);
                        sb.AppendFormat(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A801), kvp.Value);
                        break;
                }

                index++;
            }

            labelDescription.text = sb.ToString();
        }

        /// <summary>
        /// Plays the deny button sound and hides the window; slots and text are left as they are.
        /// </summary>
        private void onClickedExit(GameObject go)
        {
            SoundManager.Instance.PlayEffect(@"Effect/UI/button(deny)");
            ShowWindow(false);
        }
    }
}
