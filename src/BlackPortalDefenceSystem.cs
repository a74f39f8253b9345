/*
 * Runs the defence course by playing a list of portal groups one at a time, always working on the
 * group at index 0. StartSpawnEnemy opens that group's portal and starts two coroutines.
 * spawnEnemy creates enemies at the group's first portal and sends them toward the group's life
 * object. playerLifeObjectCheck waits for that object to die, then drops the group and starts the
 * next one a second later. stopSpawnEnemy stops the portal and removes the current group, so each
 * call moves the list forward by one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 훈련에서 쓰이는 게임 내용의 방어 코스 시스템, 리세마라 몹+포탈이 있음.
/// </summary>
public class BlackPortalDefenceSystem : NonCreateSingleton<BlackPortalDefenceSystem>
{
    // 데미지 적용 후 15초마다 메세지를 보낸다.
    private const float damageAlertTime = 15f;

    [SerializeField]
    private List<BlackPortalGroup> portalGroupList;

    public float SpawnDelay = 1.5f;
    public float Radius = 4.5f;
    public int MaxEnemy = 10;
    public Transform SpawnEnemyPrefabs;

    /// <summary>
    /// Keeps StartSpawnEnemy from starting a second set of coroutines, and ends the spawn loop once
    /// it is cleared.
    /// </summary>
    bool isSpawn = false;

    /// <summary>
    /// The intro message and the damage listener are set up on the first start only.
    /// </summary>
    private bool isFirst = true;
    private float damageTime = 0f;

    void Start()
    {
        if (StageManager.Instance)
        {
            QuestSystemData quest = StageManager.Instance.m_QuestSystemData;
            if (null != quest)
            {
                // Both values are passed by ref so the quest data can change the spawn delay and
                // the enemy cap before spawning begins.
                quest.UpdateRegenUp(ref SpawnDelay);
                quest .UpdateMaxEnemy(ref MaxEnemy);
            }
        }
    }

    public void StartSpawnEnemy()
    {
        if (portalGroupList.Count > 0 && portalGroupList[0].PortalList.Count > 0)
        {
            if (isSpawn == false)
            {
                portalGroupList[0].StartPortal();
                isSpawn = true;
                // The damage listener is attached only to the life object of the group that is
                // current at this first start.
                if (isFirst)
                {
                    isFirst = false;

                    // UI를 표현한다.
                    UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(
                        string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1327), portalGroupList[portalGroupList.Count - 1].m_PlayerLifeObject.MyName));

                    // 데미지 이벤트 리스너 추가.
                    portalGroupList[0].m_PlayerLifeObject.OnDamage += new System.Action<string>(onDamage);
                }
                StartCoroutine("spawnEnemy");
                StartCoroutine("playerLifeObjectCheck");
            }
        }
    }

    public void EndSpawnEnemy()
    {
        // The life check is stopped first so it cannot move on to the next group. The current life
        // object's collider is then turned off before the group is removed.
        StopCoroutine("playerLifeObjectCheck");
        if (portalGroupList.Count > 0)
        {
            // 마지막 턴은 Collider를 Off, 모두 생성 했을시
            portalGroupList[0].m_PlayerLifeObject.GetComponent<Collider>().enabled = false;
        }
        stopSpawnEnemy();
    }

    public Transform GetFirstTargetTF()
    {
        Transform returnValue = null;
        if (portalGroupList.Count > 0)
        {
            if (portalGroupList[0].m_PlayerLifeObject != null)
            {
                returnValue = portalGroupList[0].m_PlayerLifeObject.transform;
            }
        }
        return returnValue;
    }

    private void onDamage(string MyName)
    {
        // Shows the damage message at most once every 15 seconds of real time, counted from the
        // last message shown.
        if (Time.realtimeSinceStartup - damageTime >= damageAlertTime)
        {
            damageTime = Time.realtimeSinceStartup;
            UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(
                        string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1328), MyName));
        }
    }

    void stopSpawnEnemy()
    {
        isSpawn = false;
        StopCoroutine("spawnEnemy");
        if (portalGroupList.Count > 0)
        {
            if (portalGroupList[0].PortalList.Count > 0)
                portalGroupList[0].PortalList[0].StopPortal(); // 포탈도 반드시 Stop
            // Removing index 0 makes the next group current for the following StartSpawnEnemy.
            portalGroupList.RemoveAt(0);
        }
    }
    
    // 몹 생성
    IEnumerator spawnEnemy()
    {
        // One-second pause before the first spawn.
        yield return new WaitForSeconds(1f);
        while (isSpawn == true )
        {
            // A missing prefab, group or portal ends this step and also stops the life check.
            if (SpawnEnemyPrefabs == null || portalGroupList == null || SpawnEnemyPrefabs.childCount == 0 || portalGroupList.Count == 0 || portalGroupList[0].PortalList.Count == 0)
            {
                StopCoroutine("playerLifeObjectCheck");
                stopSpawnEnemy();
                yield break; 
            }

            if (StageManager.Instance == null|| StageManager.Instance.TimePause) //Pause 일땐 생성 정지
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
                        portalGroupList[0].PortalList[0].CachedTransform.position + Vector3.up * 0.2f, Quaternion.identity) as GameObject;

                    // enemy spawn 
                    EnemyManager.Instance.AddEnemy(go.transform.GetChild(0).gameObject, true);
                    // The enemy is the first child of the instantiated object. It is registered
                    // with EnemyManager, its StageMonster is destroyed, and its NormalAI is set up
                    // below.
                    NormalAI ai = go.transform.GetChild(0).GetComponent<NormalAI>();
                    // 아이디 정보값이 남아 있어 지워줍니다.
                    Destroy(go.transform.GetChild(0).GetComponent<StageMonster>());

                    // ai
                    ai.Area1Distance = Radius;
                    // Radius sets the AI area distance and cognizance reaches one unit further,
                    // 4.5 and 5.5 by default. The first target is the current group's life object.
                    ai.Cognizance = Radius + 1f;
                    ai.FirstTarget = GetFirstTargetTF();
                    ai.IsObjectRun = true;
                }
                
                // The delay applies whether or not an enemy was created, so a full field is
                // checked again every SpawnDelay seconds.
                yield return new WaitForSeconds(SpawnDelay);
            }
        }
    }

    IEnumerator playerLifeObjectCheck()
    {
        // Checks every frame until the current group's life object dies.
        while (portalGroupList[0].m_PlayerLifeObject.IsDie == false)
        {
            yield return null;
        }

        // If another group is left, the current one is stopped and removed and the next starts a
        // second later. On the last group, spawning simply goes on.
        if (portalGroupList.Count > 1)
        {
            stopSpawnEnemy();
            yield return new WaitForSeconds(1f);
            StartSpawnEnemy();
        }
    }
}
