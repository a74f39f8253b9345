/*
 * Shows the details panel for the job class being created: its name, description, difficulty
 * stars, weapon types and images. Class definitions are read once, at construction, from the
 * ClassData XML asset into a dictionary keyed by class number. UpdateData looks up the tab
 * window's current job class in that dictionary. Mode, state and event mode are read from
 * CharacterTabWindow, which the other character windows share. The exit button only sets the
 * shared mode back to Select and leaves the redraw to that shared state.
 */
using static Constants;
using static Constants.ChainComboEnum;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Window
{
    class CharacterInfoWindow : WindowObject
    {
        /// <summary>
        /// One XML entry. Text fields are stored as localization keys and translated each time a
        /// property is read, so the panel shows the language active at that moment.
        /// </summary>
        class ClassData
        {
            public Localize.E_LocalizeKey ClassNameKey;
            public Localize.E_LocalizeKey ClassInfoKey;
            public Localize.E_LocalizeKey DifficultyKey;
            /// <summary>
            /// The number of filled stars out of the five that UpdateData draws.
            /// </summary>
            public int StarNumber;
            public Localize.E_LocalizeKey WeaponType1Key;
            public Localize.E_LocalizeKey WeaponType2Key;
            /// <summary>
            /// The four string fields are sprite names assigned directly to UISprite.spriteName.
            /// </summary>
            public string CharacterImage;
            public string ClassImage;
            public string WeaponIcon1;
            public string WeaponIcon2;

            public ClassData()
            {
            }

            public string ClassName
            {
                get
                {
                    return LanguageUtil.ToText(ClassNameKey);
                }
            }
            public string ClassInfo
            {
                get
                {
                    return LanguageUtil.ToText(ClassInfoKey);
                }
            }
            public string Difficulty
            {
                get
                {
                    return LanguageUtil.ToText(DifficultyKey);
                }
            }
            public string WeaponType1
            {
                get
                {
                    return LanguageUtil.ToText(WeaponType1Key);
                }
            }
            public string WeaponType2
            {
                get
                {
                    return LanguageUtil.ToText(WeaponType2Key);
                }
            }
        }

        /// <summary>
        /// Keyed by ClassNum from the XML and compared with (int)CurrentJobClass. A class with no
        /// entry here hides the info panel.
        /// </summary>
        Dictionary<int, ClassData> classDic = new Dictionary<int, ClassData>();

        UILabel labelClass;
        UILabel labelClassInfo;
        UILabel labelDifficulty;
        UILabel labelDifficultyStars;
        UILabel labelWeaponType1;
        UILabel labelWeaponType2;
        UILabel labelJumpingLevel;
        UILabel labelJumpingClass;

        UISprite spriteCharImage;
        UISprite spriteCharJobImage;
        UISprite spriteTypeIcon1;
        UISprite spriteTypeIcon2;

        ButtonAdvancedHelper btnExit;

        GameObject goCharInfo;

        /// <summary>
        /// Labels and sprites are found by object name anywhere under goInfoPanel. The "Label
        /// Weapon Type" caption is localized once, and the others are filled in by UpdateData.
        /// </summary>
        public CharacterInfoWindow(GameObject goInfoPanel)
        {
            foreach (UILabel label in goInfoPanel.GetComponentsInChildren<UILabel>())
            {
                switch (label.name)
                {
                    case "Label Class": labelClass = label; break;
                    case "Label Class Info": labelClassInfo = label; break;
                    case "Label Difficulty": labelDifficulty = label; break;
                    case "Label Difficulty Stars": labelDifficultyStars = label; break;
                    case "Label Weapon Type_01": labelWeaponType1 = label; break;
                    case "Label Weapon Type_02": labelWeaponType2 = label; break;
                    case "Label Weapon Type": label.text = _getText(Localize.E_LocalizeKey.A484); break;
                    case "Label Jumping Class": labelJumpingClass = label; break;
                    case "Label Jumping Level": labelJumpingLevel = label; break;
                }
            }

            foreach (UISprite sprite in goInfoPanel.GetComponentsInChildren<UISprite>())
            {
                switch (sprite.name)
                {
                    case "Char Image": spriteCharImage = sprite; break;
                    case "Char Job Image": spriteCharJobImage = sprite; break;
                    case "Type Icon 01": spriteTypeIcon1 = sprite; break;
                    case "Type Icon 02": spriteTypeIcon2 = sprite; break;
                }
            }

            Transform tf_Exit = goInfoPanel.transform;

            goCharInfo = tf_Exit.FindChild("CharInfo").gameObject;

            btnExit = new ButtonAdvancedHelper(tf_Exit.FindChild("Btn Exit").gameObject);
            btnExit.onClick = onClickedExit;

            // The class data is loaded last, after all widget references are set.
            loadClassData();
        }

        #region 속성
        CharacterTabWindow.E_Mode mode
        {
            get
            {
                return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mMode;
            }
            set
            {
                UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mMode = value;
            }
        }

        CharacterJobSelectData.E_State state
        {
            get
            {
                return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentState;
            }
        }

        CharacterTabWindow.E_EventMode eventMode
        {
            get
            {
                return UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mEventMode;
            }
            set
            {
                UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.mEventMode = value;
            }
        }
        #endregion

        void loadClassData()
        {
            // Loaded through BundlePatchManager, like the name filter. The asset is unloaded as
            // soon as its text is parsed into the XmlDocument.
            var xmlFile = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/CharCreate/ClassData");

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlFile.text);
            Resources.UnloadAsset(xmlFile);
            xmlFile = null;

            //parsing
            if (doc != null)
            {
                XmlElement root = doc.DocumentElement;

                // Each child of the root is treated as one class entry and must have every element
                // read below. A missing element makes the indexer return null, and the InnerText
                // access throws.
                XmlNodeList nodes = root.ChildNodes;

                XmlNode node;
                for (int i = 0; nodes.Count > i; ++i)
                {
                    node = nodes[i];

                    ClassData data = new ClassData();
                    data.ClassNameKey = ToEnum<Localize.E_LocalizeKey>(node["ClassName"].InnerText);
                    data.ClassInfoKey = ToEnum<Localize.E_LocalizeKey>(node["ClassInfo"].InnerText);
                    data.DifficultyKey = ToEnum<Localize.E_LocalizeKey>(node["Difficulty"].InnerText);
                    // int.Parse throws on text that is not numeric, which stops construction.
                    data.StarNumber = int.Parse(node["StarNumber"].InnerText);
                    data.WeaponType1Key = ToEnum<Localize.E_LocalizeKey>(node["WeaponType1"].InnerText);
                    data.WeaponType2Key = ToEnum<Localize.E_LocalizeKey>(node["WeaponType2"].InnerText);
                    data.CharacterImage = node["CharacterImage"].InnerText;
                    data.ClassImage = node["ClassImage"].InnerText;
                    data.WeaponIcon1 = node["WeaponIcon1"].InnerText;
                    data.WeaponIcon2 = node["WeaponIcon2"].InnerText;

                    // Dictionary.Add throws on a ClassNum that is already present, so each class
                    // number must appear only once in the XML.
                    classDic.Add(int.Parse(node["ClassNum"].InnerText), data);
                }

                doc.RemoveAll();
                doc = null;
                root = null;
                nodes = null;
                node = null;
            }
        }

        #region Override
        public override void ShowWindow(bool show)
        {
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // Exit is usable only while creating, because it is the way back from Create mode to
            // Select mode.
            btnExit.SetButtonEnable(mode == CharacterTabWindow.E_Mode.Create);

            // The details are shown only for a slot in Create state. Any other state hides the
            // whole CharInfo group.
            switch (state)
            {
                case CharacterJobSelectData.E_State.Create:
                    ClassData classData;
                    int classIndex = (int)UIManagerBase<CharacterUIManager>.Instance.mCharacterTabWindow.CurrentJobClass;
                    if (classDic.ContainsKey(classIndex))
                    {
                        _goSetActive(goCharInfo, true);

                        classData = classDic[classIndex];

                        labelClassInfo.text = classData.ClassInfo;
                        // The class name goes to one of two labels depending on event mode, and
                        // the unused label is blanked. The level line appears only for jump
                        // characters. For example, a JumpCharacterLevel of 30 gives "Lv30".
                        labelClass.text = eventMode == CharacterTabWindow.E_EventMode.Normal ? classData.ClassName : string.Empty;
                        labelJumpingClass.text = eventMode == CharacterTabWindow.E_EventMode.JumpingCharacter ? classData.ClassName : string.Empty;
                        labelJumpingLevel.text = eventMode == CharacterTabWindow.E_EventMode.JumpingCharacter ? "Lv" + SaveDataManager.Instance.SaveData.JumpCharacterLevel : string.Empty;
                        labelDifficulty.text = string.Format(_getText(Localize.E_LocalizeKey.A771), classData.Difficulty);

                        string starText = string.Empty;

                        // Always builds five symbols, filling as many as StarNumber allows. A
                        // StarNumber of 3 gives ★★★☆☆. A value of 0 or less gives five hollow
                        // stars, and 5 or more gives five filled stars.
                        for (int i = 0; i < 5; ++i)
                            starText += (i < classData.StarNumber) ? "★" : "☆";

                        labelDifficultyStars.text = starText;
                        labelWeaponType1.text = classData.WeaponType1;
                        labelWeaponType2.text = classData.WeaponType2;

                        spriteCharImage.spriteName = classData.CharacterImage;
                        spriteCharJobImage.spriteName = classData.ClassImage;
                        spriteTypeIcon1.spriteName = classData.WeaponIcon1;
                        spriteTypeIcon2.spriteName = classData.WeaponIcon2;
                        // After the sprite names change, each widget is resized to its new
                        // sprite's native size.
                        makePixelPerfect(spriteCharImage, spriteCharJobImage, spriteTypeIcon1, spriteTypeIcon2);
                    }
                    else
                    {
                        _goSetActive(goCharInfo, false);
                        break;
                    }
                    break;
                default:
                    _goSetActive(goCharInfo, false);
                    break;
            }
        }

        void makePixelPerfect(params UIWidget[] widgets)
        {
            foreach (UIWidget widget in widgets)
                widget.MakePixelPerfect();
        }

        public override void Destroy()
        {
            if(classDic != null)
                classDic.Clear();
        }
        #endregion

        #region OnClick
        /// <summary>
        /// Plays the click sound, then returns to Select mode through the shared tab window state.
        /// </summary>
        void onClickedExit(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/button(click)");

            // 모드 상태를 변경하여 - 재조정되며 원래대로 돌아간다.
            mode = CharacterTabWindow.E_Mode.Select;
        }
        #endregion
    }
}
