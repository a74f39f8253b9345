/*
 * Runs the offence course. Enemies come out of random portals of the current portal group (index
 * 0) and go after a random player, and the portals turn invincible whenever the field stays full.
 * StartSpawnEnemy opens the group and starts spawnEnemy, which spawns every SpawnDelay seconds
 * while the enemy count is below MaxEnemy. Reaching the cap starts maxEnemyCheck, which after
 * three seconds makes every portal in the group invincible, and the next successful spawn lifts
 * that again. Ending the step removes the group and kills every enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 훈련에서 쓰이는 게임 내용의 공격 코스 시스템, 리세마라 몹+포탈이 있음.
/// </summary>
public class BlackPortalOffenceSystem : NonCreateSingleton<BlackPortalOffenceSystem>
{
    // 최대 몹 숫자가 되면 최소 3초간 무적이 된다.
    private const float maxEnemyTime = 3f;

    [SerializeField]
    private List<BlackPortalGroup> portalGroupList;


    public float SpawnDelay = 1.5f;
    public float Radius = 4.5f;
    public int MaxEnemy = 10;

    public Transform SpawnEnemyPrefabs;

    bool isSpawn = false;

    /// <summary>
    /// isInvincibleCheck stops maxEnemyCheck from being started again until invincibility is next
    /// cleared. isStartInvincible is set at start and after the three seconds, and it lets the next
    /// spawn clear invincibility.
    /// </summary>
    private bool isInvincibleCheck = true;
    private bool isStartInvincible = true;
    /// <summary>
    /// Seconds spent at the cap. It is reset only when invincibility is cleared.
    /// </summary>
    private float maxEnemyDeltaTime = 0f;

    void Start()
    {
        if (SpawnEnemyPrefabs == null)
        {
            Constants.LogError("SpawnEnemyPrefabs is null");
        }

        if (StageManager.Instance)
        {
            QuestSystemData quest = StageManager.Instance.m_QuestSystemData;
            if (null != quest)
            {
                // Both values are passed by ref so the quest data can change the spawn delay and
                // the enemy cap.
                quest.UpdateRegenUp(ref SpawnDelay);
                quest.UpdateMaxEnemy(ref MaxEnemy);
            }
        }
    }

    // 시작을 알립니다..
    public void StartSpawnEnemy()
    {
        if (portalGroupList.Count > 0 && portalGroupList[0].PortalList.Count > 0)
        {
            if (isSpawn == false)
            {
                portalGroupList[0].StartPortal();
                isSpawn = true;

                // Both flags are set so that the first spawn for this group clears portal
                // invincibility and shows its message.
                isInvincibleCheck = true;
                isStartInvincible = true;

                //UI를 표시한다.
                UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1329));
                StartCoroutine("spawnEnemy");
            }
        }
    }

    private void stopSpawnEnemy()
    {
        isSpawn = false;
        StopCoroutine("spawnEnemy");
        if (portalGroupList.Count > 0)
        {
            // Drops the current group and kills every enemy on the field.
            portalGroupList.RemoveAt(0);
        }
        EnemyManager.Instance.EnemyAllDie();
    }

    // 몹 생성
    IEnumerator spawnEnemy()
    {
        yield return new WaitForSeconds(1f);
        while (isSpawn == true)
        {
            // Missing prefabs, groups or portals end this step.
            if (SpawnEnemyPrefabs == null || portalGroupList == null || SpawnEnemyPrefabs.childCount == 0 || portalGroupList.Count == 0 || portalGroupList[0].PortalList.Count == 0)
            {
                stopSpawnEnemy();
                yield break;
            }

            if (StageManager.Instance == null || StageManager.Instance.TimePause) //Pause 일땐 생성 정지
            {
                yield return null;
            }
            else
            {

                // <<- 수급 낮추기 하려면 EnemyManager::EnemyCondition에 생존캡을 낮추면 됩니다.
                if (EnemyManager.Instance.GetEnemyCount < MaxEnemy)
                {

                    // spawn
                    GameObject go = Instantiate(SpawnEnemyPrefabs.GetChild(Random.Range(0, SpawnEnemyPrefabs.childCount)).GetChild(0).gameObject,
                        portalGroupList[0].PortalList[Random.Range(0, portalGroupList[0].PortalList.Count)].CachedTransform.position + Vector3.up * 0.2f, Quaternion.identity) as GameObject;

                    // enemy spawn 
                    EnemyManager.Instance.AddEnemy(go.transform.GetChild(0).gameObject, true);
                    // Each spawn picks a random portal of the current group. The enemy is the
                    // first child of the spawned object.
                    NormalAI ai = go.transform.GetChild(0).GetComponent<NormalAI>();
                    // 아이디 정보값이 남아 있어 지워줍니다.
                    Destroy(go.transform.GetChild(0).GetComponent<StageMonster>());
                    // ai

                    ai.Area1Distance = Radius;
                    ai.Cognizance = Radius + 1f;

                    // Candidates for the first target are every MultiPlayer-tagged object, the
                    // Player and, if present, the AIPlayer. One of them is picked at random.
                    List<GameObject> tfList = new List<GameObject>();

                    // 타겟을 지정해줍니다.
                    GameObject[] arrayGO = GameObject.FindGameObjectsWithTag("MultiPlayer");
                    if (arrayGO != null)
                    {
                        tfList.AddRange(arrayGO);
                    }

                    GameObject tempGO = GameObject.FindWithTag("Player");
                    tfList.Add(tempGO);
                    tempGO = GameObject.FindWithTag("AIPlayer");
                    if (tempGO != null)
                    {
                        tfList.Add(tempGO);
                    }

                    if (tfList.Count > 0)
                    {
                        ai.FirstTarget = tfList[Random.Range(0, tfList.Count)].transform;
                    }

                    // 무적을 해제한다.
                    if (isInvincibleCheck == true && isStartInvincible == true)
                    {
                        // Clearing resets the cap timer to 0, makes every portal of the group
                        // vulnerable, and stops any running maxEnemyCheck.
                        maxEnemyDeltaTime = 0f;

                        for (int i = 0; i < portalGroupList[0].PortalList.Count; i++)
                        {
                            portalGroupList[0].PortalList[i].IsInvincible = false;
                        }

                        UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1330));
                        isInvincibleCheck = false;
                        isStartInvincible = false;
                        StopCoroutine("maxEnemyCheck");
                    }
                    
                }
                // 최대 몹수에 도달했다.
                else if (isInvincibleCheck == false)
                {
                    // The timer starts once per stretch at the cap, because isInvincibleCheck
                    // keeps it from restarting every SpawnDelay.
                    StartCoroutine("maxEnemyCheck");
                    isInvincibleCheck = true;
                }

                yield return new WaitForSeconds(SpawnDelay);
            }
        }
    }

    IEnumerator maxEnemyCheck()
    {
        // Adds frame time until three seconds have passed at the cap. With MaxEnemy 10, ten
        // enemies start the timer and all portals turn invincible three seconds later. Once the
        // count drops under ten, the next spawn makes them vulnerable again. If the count drops
        // sooner, the timer keeps running, because only a clearing spawn stops it and that spawn
        // can come only after the timer finishes.
        while (maxEnemyDeltaTime <= maxEnemyTime)
        {
            maxEnemyDeltaTime += Time.deltaTime;
            if (maxEnemyDeltaTime >= maxEnemyTime)
            {
                isStartInvincible = true;
                UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1331));
                for (int i = 0; i < portalGroupList[0].PortalList.Count; i++)
                {
                    portalGroupList[0].PortalList[i].IsInvincible = true;
                }
            }
            yield return null;
        }
    }
}
