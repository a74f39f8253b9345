/*
 * Shows up to three pet skill icons together with two extra dummy objects. Awake binds the
 * children "01" to "03" to icon wrappers and takes the two dummies from the parent. SetPetData
 * fills the icons from the pet's skill list and toggles the dummies by skill count. Each wrapper
 * loads its texture by icon name and, when clicked, posts the skill name as a battle message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetBuffWindow : MonoBehaviour
{
    GameObject myGameObject = null;
    
    List<GameObject> dummy = new List<GameObject>();
    List<BuffIonClass> petBuffIconList = new List<BuffIonClass>(3);

    #region monobehaviour

    private void Awake()
    {
        myGameObject = this.gameObject;

        Transform root = transform;
        petBuffIconList.Add(new BuffIonClass( root.FindChild("01").gameObject ));
        petBuffIconList.Add(new BuffIonClass( root.FindChild("02").gameObject ));
        petBuffIconList.Add(new BuffIonClass( root.FindChild("03").gameObject ));

        Transform rootBack = root.parent;
        dummy.Add(rootBack.FindChild("3_PetBuff_Dummy2").gameObject);
        dummy.Add(rootBack.FindChild("3_PetBuff_Dummy3").gameObject);
    }

    #endregion

    /// <summary>
    /// Worked case: a pet with two skills fills icons 0 and 1, clears and hides icon 2, turns
    /// dummy[0] on (count &gt; 1) and turns dummy[1] off. Skills past the third are ignored. A null
    /// pet hides this object and both dummies.
    /// </summary>
    public void SetPetData(PetData mPetData)
    {
        if (mPetData == null)
        {
            setActive(false);
            dummy[0].SetActive(false);
            dummy[1].SetActive(false);
            return;
        }

        setActive(true);

        List<PetData.PetSkill> skillList = mPetData.m_SkillList;
        for (int i = 0; i < petBuffIconList.Count; i++)
        {
            if (i < skillList.Count)
            {
                petBuffIconList[i].SetPetSkill(skillList[i].Icon, skillList[i].Name);
            }
            else
            {
                petBuffIconList[i].SetPetSkill(null, null);
            }
        }

        dummy[0].SetActive(skillList.Count > 1);
        dummy[1].SetActive(skillList.Count > 2);
    }

    private void setActive(bool isEnable)
    {
        if (myGameObject)
        {
            if (myGameObject.activeSelf == isEnable)
                return;
            myGameObject.SetActive(isEnable);
        }
    }

    #region class

    /// <summary>
    /// Wraps one icon object; the skill name it keeps is what its click handler reports.
    /// </summary>
    private class BuffIonClass
    {
        private GameObject myGameObject;
        private UITexture textureIcon;
        private string skillName;

        public BuffIonClass(GameObject go)
        {
            this.myGameObject = go;
            textureIcon = go.GetComponentInChildren<UITexture>();
            UIEventListener.Get(myGameObject).onClick = onClickedPetBuff;
        }

        public void SetPetSkill(string icon, string skillName = null)
        {
            // The name is stored before the icon check, so a skill with an empty icon is hidden
            // but still keeps its name.
            this.skillName = skillName;
            if (string.IsNullOrEmpty(icon))
            {
                setActive(false);
                return;
            }

            setActive(true);

            setTexture(icon);
        }

        private void setTexture(string spriteName)
        {
            string path = "Public/UI/Pet/PetSkillIcon/" + spriteName;

            // If the load returns null, the previous texture stays on the icon.
            Texture texture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(path);
            if (texture != null)
            {
                textureIcon.mainTexture = texture;
            }
        }

        private void setActive(bool isEnable)
        {
            if (myGameObject)
            {
                if (myGameObject.activeSelf == isEnable)
                    return;
                myGameObject.SetActive(isEnable);
            }
        }

        private void onClickedPetBuff(GameObject go)
        {
            // Unused slots are given a null name, so clicking them shows nothing. Otherwise the
            // localized prefix is followed directly by the skill name.
            if (skillName != null)
            {
                //HUD 메세지
                UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1030) + skillName, 0);
            }
        }

    }

    #endregion
}
