/*
 * Drives the mission map. It works out the next stage to play from the cleared-stage save data,
 * loads the chapter's map texture and prefab, and wraps each prefab child in a MissionObject that
 * shows a clear flag and sends a QUEST_INFO request when tapped. Setting CurrentChapter checks the
 * target chapter and then rebuilds the map through showMapInfo, either at once on first show or
 * after a white-screen transition. The arrow buttons step CurrentChapter, and PlayClearFlagAni and
 * SetClearFlag queue work in ChapterChange so it runs after the next rebuild. onResponseQuestInfo
 * handles both the entry request sent by init and stage taps.
 */
using static Constants.Localize;
using SaveDataNamespace;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using DungeonDataNamespace;

namespace Window
{
    public class MissionMapWindow : WindowObject
    {
        /// <summary>
        /// Finds the arrows, map texture and chapter label under uiMap. It also fixes lastChapter
        /// and lastStage, the stage the guide arrow will mark.
        /// </summary>
        public MissionMapWindow(GameObject uiMap)
        {
            this.uiMap = uiMap;

            var btnArrowTrans = uiMap.transform.FindChild("Button Arrow");
            var btnLT = btnArrowTrans.FindChild("Btn Arrow L");
            var btnRT = btnArrowTrans.FindChild("Btn Arrow R");

            arrowL = new ButtonAdvancedHelper(btnLT.gameObject);
            arrowR = new ButtonAdvancedHelper(btnRT.gameObject);

            arrowL.onClick = onClickedArrowLButton;
            arrowR.onClick = onClickedArrowRButton;

            btnRAni = btnRT.GetComponent<Animation>();
            buttonAni = btnRT.GetComponent<Animation>();
            buttonGlowGO = btnRT.FindChild("glow").gameObject;

            mapSprite = uiMap.transform.FindChild("Map").FindChild("Map Sprite").GetComponent<UITexture>();
            chapterNameLabel = uiMap.transform.FindChild("ChapterNameLabel").GetComponent<UILabel>();

            UIGuidePrefab = BundlePatchManager.Instance.ResourcesLoad<GameObject>(GUIDE_PREFAB_PATH);

            // The number of chapters in ClearStageDic is used as the latest chapter number, so
            // chapters are expected to be keyed one after another starting at 1.
            lastChapter = SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic.Count;
            mapContentTF = uiMap.transform.FindChild("Map Contents");

            // No clears at all means the guide starts at chapter 1, stage 1.
            if (lastChapter == 0)
            {
                lastChapter = 1;
                lastStage = 1;
            }
            else if (SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic.ContainsKey(lastChapter))
            {

                // Example: chapter 3 has 5 stages and all 5 are cleared, so the guide moves to
                // chapter 4, stage 1. With only 2 cleared, it points at chapter 3, stage 3.
                lastStage = SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic[lastChapter].Count;

                if (StageDataManager.Instance.StageCount(lastChapter) == lastStage)
                {
                    lastChapter++;
                    lastStage = 1;
                }
                else
                {
                    lastStage++;
                }
            }
            else
            {
                // Reached only when the count does not match a key in ClearStageDic.
                lastStage = 1;
            }
        }

        /// <summary>
        /// Chooses how SetArrowSprite updates the arrows: a full recompute on entry, or a step
        /// update made just before a right or left move.
        /// </summary>
        public enum MapMode
        {
            MissionEntrance,
            MoveNextMission,
            MoveBeforeMission
        }

        private GameObject uiMap;
        private readonly string GUIDE_PREFAB_PATH = "Public/UI/Mission/Guide Arrow";
        private UITexture mapSprite;
        /// <summary>
        /// Zero-based index. Chapter numbers in the save data, the stage data and the prefab names
        /// are currentChapter + 1.
        /// </summary>
        private int currentChapter = 0;

        private List<MissionObject> missionObjectList = new List<MissionObject>();

        private UILabel chapterNameLabel;

        /// <summary>
        /// Set by ShowWindow(true). While true, the CurrentChapter setter rebuilds at once with no
        /// transition. showMapInfo passes it to InitPosition and then clears it.
        /// </summary>
        private bool isFirst_ = false;

        private int clickedChapter;
        private int clickedStage;

        private Animation buttonAni;
        private GameObject buttonGlowGO;

        /// <summary>
        /// One-shot callbacks that showMapInfo runs and then clears at its end, once the new
        /// chapter's MissionObjects exist.
        /// </summary>
        private delegate void ChapterChangeDel();
        private ChapterChangeDel ChapterChange;
        public bool IsClearAnimation
        {
            get;
            set;
        }

        private GameObject UIGuidePrefab;
        /// <summary>
        /// The 1-based chapter and stage of the next stage to play, set once in the constructor.
        /// showMapInfo attaches a guide arrow to that stage.
        /// </summary>
        private int lastChapter;
        private int lastStage;

        /// <summary>
        /// Wraps one stage child of a chapter prefab. The child must contain "Mission" with a
        /// "Clear" child under it, or the constructor throws.
        /// </summary>
        class MissionObject
        {
            private GameObject go;
            private GameObject clear;
            private GameObject clearEffect;

            private Transform tf;

            public MissionObject(Transform tf)
            {
                this.tf = tf;
                go = tf.gameObject;
                clear = tf.FindChild("Mission").FindChild("Clear").gameObject;

                // The tap handler sits on the "Mission" child, so sender.parent is the stage
                // object and sender.parent.parent is the chapter object.
                UIEventListener.Get(tf.Find("Mission").gameObject).onClick += onClickedStage;
            }

            public string name
            {
                get
                {
                    if (go != null)
                    {
                        return go.name;
                    }

                    return string.Empty;
                }
            }

            public void SetActive(bool active)
            {
                // Calls SetActive only when the state actually changes.
                if (go.activeSelf != active)
                {
                    go.SetActive(active);
                }
            }

            public void SetClear(bool isClear)
            {
                clear.SetActive(isClear);
            }

            /// <summary>
            /// Adds an Animation component to the "Mission" child, plays the flag clip, and spawns
            /// the clear effect as a child of the stage. The end check runs on MissionUIManager
            /// because MissionObject is not a MonoBehaviour.
            /// </summary>
            public void PlayClearFlagAni()
            {
                Animation ani = go.transform.Find("Mission").gameObject.AddComponent<Animation>();
                ani.AddClip(BundlePatchManager.Instance.ResourcesLoad<AnimationClip>("Public/UI/Mission/mission flag"), "ani");
                ani.Play("ani");

                clearEffect = UnityEngine.GameObject.Instantiate(CharacterManager.Instance.GetEffects("EF_MissionClear"), go.transform.position, go.transform.rotation) as GameObject;
                Transform effTrans = clearEffect.transform;
                effTrans.parent = go.transform;
                effTrans.localScale = Vector3.one;

                MissionUIManager.Instance.StartCoroutine(aniEndCheck(ani));
            }

            /// <summary>
            /// Polls once a frame until the clip stops. Only then does it open the clear window and
            /// destroy the effect one second later.
            /// </summary>
            private IEnumerator aniEndCheck(Animation ani)
            {
                while (ani.isPlaying)
                    yield return null;

                MissionUIManager.Instance.m_ClearWindow.ShowWindow(true);

                if (clearEffect != null)
                {
                    UnityEngine.GameObject.Destroy(clearEffect, 1f);
                }

            }

            /// <summary>
            /// Each number comes from stripping every non-digit from an object name, so "Stage12"
            /// gives 12. Byte.Parse throws if no digits remain or the value exceeds 255.
            /// </summary>
            private void onClickedStage(GameObject go)
            {
                // Taps are ignored while the player marker is moving between stages.
                if (MissionUIPlayerManager.Instance.IsMoving)
                    return;
                byte chapter = Byte.Parse(Regex.Replace(go.transform.parent.parent.name, @"\D", string.Empty));
                byte stage = Byte.Parse(Regex.Replace(go.transform.parent.name, @"\D", string.Empty));

                // Records the tapped stage before the request, so resultClickedStage can read it
                // when the response arrives.
                MissionUIManager.Instance.m_MapWindow.SetStage(chapter, stage);
                SoundManager.Instance.PlayEffect("Effect/UI/Event_Box");
                var sfsobj = SFSObject.NewInstance();
                sfsobj.PutByte("1", (byte)MissionUIManager.Instance.mDungeonType);
                sfsobj.PutByte("2", chapter);
                sfsobj.PutByte("3", stage);

                // The response goes to onResponseQuestInfo. Unless the entry request is still
                // pending, it takes the resultClickedStage branch.
                Protocol.QUEST_INFO.Send(MissionUIManager.Instance.m_MapWindow.onResponseQuestInfo, sfsobj);
            }

            public Transform GetMyTransform()
            {
                return tf;
            }

            public GameObject GetMyGameobject()
            {
                return go;
            }
        }

        public int CurrentChapter
        {
            get
            {
                return currentChapter;
            }
            set
            {
                // Only a new, non-negative index whose chapter (value + 1) exists is accepted. For
                // Stage, that chapter must already have clears, or the previous chapter must be
                // fully cleared. Example: going to index 2 needs chapter 3 in ClearStageDic, or
                // all StageCount(2) stages of chapter 2 cleared. Hashina01 accepts any chapter
                // that exists. Other types never change the index.
                if (value != currentChapter && value >= 0 && StageDataManager.Instance.ChapterContainsKey(value + 1))
                {
                    switch (MissionUIManager.Instance.mDungeonType)
                    {
                        case DungeonDataNamespace.DungeonType.Stage:
                            if (SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic.ContainsKey(value + 1) || (StageDataManager.Instance.ChapterContainsKey(value + 1) && SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic.ContainsKey(value) && StageDataManager.Instance.StageCount(value) == SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic[value].Count))
                            {
                                currentChapter = value;
                            }
                            break;
                        case DungeonDataNamespace.DungeonType.Hashina01:
                            currentChapter = value;
                            break;
                    }
                }

                // Runs whether or not the index changed, so the map is rebuilt for the current
                // chapter either way.
                MissionUIManager.Instance.m_ExpWindow.VirtualExp = 0;

                if (isFirst_)
                {
                    showMapInfo(true);
                }
                else
                {
                    // Not on first show: the player marker moves to the chapter, and the
                    // transition calls showMapInfo as its callback.
                    MissionUIPlayerManager.Instance.MoveChapter(currentChapter + 1);
                    WhiteScreenManager.StartAnimation(true, false, 0.5f, 1.0f, 0.5f, showMapInfo);
                }
            }
        }

        private UnityEngine.Transform mapContentTF;
        private UnityEngine.GameObject chpterGO;

        private ButtonAdvancedHelper arrowL;
        private ButtonAdvancedHelper arrowR;
        private Animation btnRAni;

        public override void Destroy()
        {

        }

        public override void ShowWindow(bool show)
        {
            if (show)
            {
                // isFirst_ has to be set before init, because init can assign CurrentChapter, and
                // the setter reads isFirst_.
                isFirst_ = true;
                init();
            }

            uiMap.SetActive(show);
            base.ShowWindow(show);
        }

        private bool isInitQuestInfo = false;

        private void init()
        {
            // The arrows are shown only for Stage. Hashina01 hides them.
            switch(MissionUIManager.Instance.mDungeonType)
            {
                case DungeonDataNamespace.DungeonType.Stage:
                    arrowL.SetActive(true);
                    arrowR.SetActive(true);
                    break;
                case DungeonDataNamespace.DungeonType.Hashina01:
                    arrowL.SetActive(false);
                    arrowR.SetActive(false);
                    break;
            }

            ChapterData initStage = SaveDataManager.Instance.m_PlayerData.m_UserStageData.GetInitStage((byte)MissionUIManager.Instance.mDungeonType);
            // A stored start stage of 0/0 counts as unknown. The server is then asked with chapter
            // and stage 0, and the response stores the start stage and picks the chapter.
            isInitQuestInfo = initStage.ChapterNum == 0 && initStage.StageNum == 0;

            if (isInitQuestInfo)
            {
                SFSObject sfsobj = SFSObject.NewInstance();
                sfsobj.PutByte("1", (byte)MissionUIManager.Instance.mDungeonType);
                sfsobj.PutByte("2", 0);
                sfsobj.PutByte("3", 0);

                Protocol.QUEST_INFO.Send(onResponseQuestInfo, sfsobj);
            }
            else
            {
                // ChapterNum is 1-based, so subtracting 1 gives the index.
                CurrentChapter = initStage.ChapterNum - 1;
                SetArrowSprite(MapMode.MissionEntrance);
            }
        }

        public override void UpdateData()
        {
        }

        private void SetArrowLSprite(bool enable)
        {
            // A disabled arrow switches to the "Arrow Disabled" sprite.
            arrowL.SetButtonEnable(enable, enable ? "Arrow" : "Arrow Disabled");
        }

        private void SetArrowRSprite(bool enable)
        {
            // While the right arrow is enabled, its glow loops. Disabling it stops the glow.
            arrowR.SetButtonEnable(enable, enable ? "Arrow" : "Arrow Disabled");
            if (enable)
            {
                btnRAni.wrapMode = WrapMode.Loop;
                btnRAni.Play("button glow");
            }
            else
            {
                btnRAni.wrapMode = WrapMode.Once;
                btnRAni.Stop("button glow");
            }
        }

     
        private void SetArrowSprite(MapMode mode)
        {
            // chapter is the 1-based number shown now. For step modes this is still the chapter
            // before the move, because the click handlers call this before changing
            // CurrentChapter.
            int chapter = currentChapter + 1;
            int replacedLastChapter = lastChapter - 1;

            switch (mode)
            {
                case MapMode.MissionEntrance:
                    if (chapter <= 1)
                    {
                        SetArrowLSprite(false);
                    }
                    else
                    {
                        SetArrowLSprite(true);
                    }

                    // The right arrow is disabled at the guide's chapter or at chapter 10.
                    if (chapter == lastChapter || chapter == 10)
                    {
                        SetArrowRSprite(false);
                    }
                    else
                    {
                        SetArrowRSprite(true);
                    }
                    break;

                case MapMode.MoveNextMission:
                    // Example: lastChapter 5, viewing chapter 4 and pressing right. Since 4 >= 4,
                    // the right arrow is disabled as the map moves to chapter 5.
                    if (chapter >= replacedLastChapter || chapter + 1 == 10)
                    {
                        SetArrowRSprite(false);
                    }
                    SetArrowLSprite(true);
                    break;

                case MapMode.MoveBeforeMission:
                    // Moving left from chapter 2 lands on chapter 1, so the left arrow is
                    // disabled.
                    if (chapter == 2)
                    {
                        SetArrowLSprite(false);
                    }
                    SetArrowRSprite(true);
                    break;
            }
        }

        public void showMapInfo(bool isShow_)
        {
            // The asset names use the 1-based chapter with two digits, so index 2 loads "Ch03 Map"
            // and, below, "Chapter 03".
            mapSprite.mainTexture = BundlePatchManager.Instance.ResourcesLoad<Texture>("Public/UI/Mission/Map/" + "Ch" + (CurrentChapter + 1).ToString("00") + " Map");
            mapSprite.MakePixelPerfect();


            chapterNameLabel.text = StageDataManager.Instance.GetChapterName(CurrentChapter + 1);

            if (chpterGO != null)
            {
                // The old chapter prefab is destroyed and the list cleared before the new prefab
                // is built, so no stale MissionObject stays indexed.
                UnityEngine.GameObject.Destroy(chpterGO);   // 기존 챕터 오브젝트 파괴
            }

            missionObjectList.Clear();
            chpterGO = BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Mission/" + "Chapter " + (CurrentChapter + 1).ToString("00"));      // 챕터에 해당하는 프리팹 가져오기
            Transform chapterTrans = chpterGO.transform;
            chapterTrans.parent = mapContentTF;
            chapterTrans.localPosition = Vector3.zero;
            chapterTrans.localScale = Vector3.one;

            // On Android and the macOS editor, every child sprite atlas whose material shader name
            // contains "Transparent Colored" is given the shader found as "Unlit/Transparent
            // Colored".
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXEditor)
            {
                foreach (UISprite s in chpterGO.GetComponentsInChildren<UISprite>())
                {
                    if (s.atlas.spriteMaterial.shader.name.Contains("Transparent Colored"))
                    {
                        s.atlas.spriteMaterial.shader = Shader.Find("Unlit/Transparent Colored");
                    }
                }
            }

            foreach (Transform t in chpterGO.transform)
            {
                missionObjectList.Add(new MissionObject(t));
            }

            // Sorting is by name as a string, so list index i is stage i + 1 only if names sort in
            // stage order. For example, "Stage10" sorts before "Stage2" unless the names are
            // zero-padded.
            missionObjectList.Sort(delegate(MissionObject a, MissionObject b) {
                return a.name.CompareTo(b.name);
            });

            int clearCount = 0;

            for (int i = 0; i < missionObjectList.Count; ++i)
            {
                MissionObject mo = missionObjectList[i];
                // Each stage starts hidden and is shown only if stage data exists and QuestManager
                // allows starting it.
                mo.SetActive(false);
                int stageNum = i + 1;

                if(StageDataManager.Instance.StageClearCheck(CurrentChapter + 1, stageNum))
                {
                    mo.SetClear(true);
                    ++clearCount;
                }
                else
                {
                    mo.SetClear(false);
                }

                Stage.StageData stageData = StageDataManager.Instance.GetStageData(CurrentChapter + 1, stageNum);
                if (stageData != null && QuestManager.Instance.CanStartStage(CurrentChapter + 1, stageNum))
                {
                    mo.SetActive(true);
                    // The guide arrow is attached only on the stage computed in the constructor.
                    if (CurrentChapter + 1 == lastChapter && stageNum == lastStage)
                    {
                        GameObject guide = GameObject.Instantiate(UIGuidePrefab) as GameObject;
                        Transform gt = guide.transform;
                        gt.parent = mo.GetMyTransform();
                        gt.localScale = Vector3.one;
                        gt.localPosition = Vector3.zero;
                    }
                }
            }

            // The right-arrow glow plays when every stage in the chapter is cleared. An empty
            // chapter gives 0 == 0, so the glow also plays.
            if (clearCount == missionObjectList.Count)
            {
                buttonGlowGO.SetActive(true);
                buttonAni.Play("button glow");
            }
            else
            {
                buttonGlowGO.SetActive(false);
                buttonAni.Stop();
            }

            // Player positioning waits while the entry quest request is pending. It runs on the
            // rebuild triggered after the response.
            if (!isInitQuestInfo)
            {
                MissionUIPlayerManager.Instance.InitPosition((byte)MissionUIManager.Instance.mDungeonType, currentChapter + 1, isFirst_);
                isFirst_ = false;
            }

            if (ChapterChange != null)
            {
                // Callbacks run after the list is rebuilt, so their stage indexes point into the
                // new chapter.
                ChapterChange();
                ChapterChange = null;
            }
        }

        /// <summary>
        /// Takes 1-based chapter and stage numbers, converts them to zero-based, and clamps
        /// negatives to 0.
        /// </summary>
        public void PlayClearFlagAni(int chapterNum, int stageNum)
        {
            IsClearAnimation = true;

            --chapterNum;
            --stageNum;

            if (chapterNum < 0) chapterNum = 0;
            if (stageNum < 0) stageNum = 0;

            if (CurrentChapter != chapterNum)
            {
                // If another chapter is shown, the flag is queued and the chapter switch starts.
                // Example: (3, 2) while index 0 is shown queues the flag, sets CurrentChapter to
                // 2, and flags list index 1 after the rebuild, which may wait for the transition.
                ChapterChange += delegate
                {
                    if (missionObjectList.Count > stageNum)
                    {
                        missionObjectList[stageNum].SetClear(true);
                        missionObjectList[stageNum].PlayClearFlagAni();
                    }
                };
                CurrentChapter = chapterNum;
            }
            else
            {
                if (missionObjectList.Count > stageNum)
                {
                    missionObjectList[stageNum].SetClear(true);
                    missionObjectList[stageNum].PlayClearFlagAni();
                }
            }
        }

        public void SetClearFlag(int chapterNum, int stageNum)
        {
            // Only the stage is converted to zero-based here. chapterNum is compared as given with
            // the zero-based CurrentChapter.
            --stageNum;

            if (stageNum < 0) stageNum = 0;

            if (CurrentChapter != chapterNum)
            {
                // This is queued without changing the chapter, so it runs at whatever rebuild
                // happens next.
                ChapterChange += delegate
                {
                    if (missionObjectList.Count > stageNum)
                    {
                        missionObjectList[stageNum].SetClear(false);
                    }
                };
            }
            else
            {
                if (missionObjectList.Count > stageNum)
                {
                    missionObjectList[stageNum].SetClear(false);
                }
            }
        }

        private void onClickedArrowLButton(GameObject go)
        {
            if (MissionUIPlayerManager.Instance.IsMoving)
                return;

            // The arrows are updated before the decrement, matching the MoveBeforeMission check
            // against the chapter being left.
            SetArrowSprite(MapMode.MoveBeforeMission);

            // Clearing isFirst_ makes the setter take the transition path.
            isFirst_ = false;
            CurrentChapter--;
            SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
        }

        private void onClickedArrowRButton(GameObject go)
        {
            if (MissionUIPlayerManager.Instance.IsMoving)
                return;

            // While a reward scenario quest is active, a final quest whose LimitChapter equals the
            // shown chapter blocks the move. Confirming the message opens the main quest info with
            // moveNextChapter as its callback.
            if (BattleUIManager.Instance.m_BattleQuestIconWindow.IsRewardScenarioQuest == true)
            {
                FinalQuestData.FinalQuestClass finalQuestInfo = FinalQuestData.Instance.GetData(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep);

                if (finalQuestInfo != null)
                {
                    if (finalQuestInfo.LimitChapter == CurrentChapter + 1)
                    {
                        GlobalMessageBox.Show(E_LocalizeKey.A1292, E_LocalizeKey.A23, delegate (GameObject goYes) 
                        {
                            MissionUIManager.Instance.m_IconWindow.ShowMainQuestInfo(moveNextChapter);
                        });

                        return;
                    }
                }
            }

            SetArrowSprite(MapMode.MoveNextMission);

            isFirst_ = false;
            CurrentChapter++;
            SoundManager.Instance.PlayEffect("Effect/UI/button(class)");
        }

        private void moveNextChapter()
        {
            // Re-runs the right-arrow handler with no sender, so the moving and limit checks apply
            // again.
            onClickedArrowRButton(null);
        }

        /// <summary>
        /// Only stores the values. resultClickedStage uses them when the QUEST_INFO response
        /// arrives.
        /// </summary>
        public void SetStage(int chapterNum, int stageNum)
        {
            clickedChapter = chapterNum;
            clickedStage = stageNum;
        }

        private void resultClickedStage()
        {
            MissionUIManager.Instance.m_StartWindow.SetStage(clickedChapter, clickedStage);
            // Passes the tapped stage to the start window and sets the player marker's path to it.
            MissionUIPlayerManager.Instance.SetPath(clickedChapter, clickedStage);
        }

        private void onResponseQuestInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                // Key "1" holds the quest info object. Without it, an entry request falls back to
                // the dungeon's start chapter, stage 1.
                if (sfsObject.ContainsKey("1") == true)
                {
                    DQuestInfo getQuestInfo = new DQuestInfo();

                    SFSObjectUtil.setSFSObjectToObjectData(sfsObject.GetSFSObject("1"), getQuestInfo);

                    if (getQuestInfo.main_quest_end == 1)
                    {
                        SaveDataNamespace.ChapterData chapterData = new SaveDataNamespace.ChapterData(getQuestInfo.chapt, getQuestInfo.stage);

                        // Dictionary.Add throws on a duplicate key, so any existing entry for this
                        // chapter and stage is removed first.
                        if (SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic.ContainsKey(chapterData) == true)
                        {
                            SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic.Remove(chapterData);
                        }

                        SaveDataManager.Instance.m_PlayerData.m_UserQuestData.QuestCompleteDic.Add(chapterData, new QuestNumberData((int)getQuestInfo.squest, (int)getQuestInfo.r_squest));
                    }

                    if (isInitQuestInfo == true)
                    {
                        // The server's chapter and stage become the stored start stage for this
                        // dungeon type.
                        SaveDataManager.Instance.m_PlayerData.m_UserStageData.SetInitStage((byte)MissionUIManager.Instance.mDungeonType, getQuestInfo.chapt, getQuestInfo.stage);
                        getQuestInfo.UpdateHelper(true);
                    }
                }
                else
                {
                    if (isInitQuestInfo == true)
                    {
                        DungeonDataNamespace.DungeonData dungeonData = DungeonDataManager.Instance.GetDungeonDataByType((byte)MissionUIManager.Instance.mDungeonType);
                        SaveDataManager.Instance.m_PlayerData.m_UserStageData.SetInitStage(dungeonData.DungeonType, dungeonData.DungeonStartChapter, 1);
                    }
                }
            }
            else
            {
                // On failure the server message is shown, and the code still falls through to the
                // step below.
                GlobalMessageBox.Show(rCode.Message, string.Empty);
            }

            // An entry request clears the flag and picks the chapter from the stored start stage.
            // Any other response finishes a stage tap.
            if (isInitQuestInfo == true)
            {
                isInitQuestInfo = false;

                ChapterData initStage = SaveDataManager.Instance.m_PlayerData.m_UserStageData.GetInitStage((byte)MissionUIManager.Instance.mDungeonType);
                CurrentChapter = initStage.ChapterNum - 1;
                SetArrowSprite(MapMode.MissionEntrance);
            }
            else
            {
                resultClickedStage();
            }
        }
    }
}
