/*
 * Controls walls that seal an area until its monsters die, then lets the player choose one branch.
 * Awake pairs the Wall_Root and Wall_Check events under each child of BlockRoot. After a
 * two-second delay, EnemyDieCheck polls each frame; once every group is clear, it turns the walls
 * into triggers, fades their effects out and starts WallCheck. WallCheck then polls until the
 * player has entered both triggers of one pair, and either reports that pair to the multi-dungeon
 * manager or closes that wall and hides every other branch's road.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockManager : MonoBehaviour
{
	public	Transform	BlockRoot = null;
	
	List<List<BlockEvent>> blockList = new List<List<BlockEvent>>();

	public List<Transform> MonsterGroup = new List<Transform>();

	private void Awake()
	{
		int cnt = 0;
		for(int i = 0; i < BlockRoot.childCount; i++)
		{
			blockList.Add(new List<BlockEvent>());

			// Each BlockRoot child must have both named children with a BlockEvent; index 0 is the
			// wall, index 1 the check volume.
			blockList[cnt].Add(BlockRoot.GetChild(i).FindChild("Wall_Root").GetComponent<BlockEvent>());
			blockList[cnt].Add(BlockRoot.GetChild(i).FindChild("Wall_Check").GetComponent<BlockEvent>());

			cnt++;
		}
	}

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(2.0f);
		// Both polls restart themselves by name one frame later, so StopAllCoroutines in OnDestroy
		// ends whichever is running.
		StartCoroutine("EnemyDieCheck");
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
	}
	
	IEnumerator WallCheck()
	{
		int cnt = 0;
		foreach(List<BlockEvent> list in blockList)
		{	
			// Both flags are latched, so a pair matches once the player has entered each trigger
			// at least once, even if not at the same moment.
			if( list[0].State == true && list[1].State == true)
			{
				if( NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying )
				{
					NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionNewWorkChoiceFork(list[0], list[1]);
					// In a playing multi-dungeon, the routine ends here, and the road hiding below
					// is skipped.
					yield break;
				}
				else
				{
					list[0].GetComponent<Collider>().isTrigger = false;
					
					GameObject go = list[0].transform.parent.FindChild("EF_Wall").gameObject;
					go.SetActive(true);
					StartCoroutine("BlockAppear", go);
				}
				break;
			}
			cnt++;
		}
		// cnt stays below the count only when the loop broke on a matched pair, and then it is
		// that pair's index; with three branches and pair 1 matched, roads 0 and 2 are hidden.
		if( cnt < blockList.Count)
		{
			for(int i=0; i<blockList.Count; i++)
			{
				if( i != cnt)
					blockList[i][0].transform.parent.FindChild("Road").gameObject.SetActive(false);
			}
			yield break;
		}
		yield return null;
		StartCoroutine("WallCheck");
	}

	/// <summary>
	/// Polls every frame. A group is clear when every slot is empty, or holds a dead enemy directly
	/// or one level down, or holds a child with no enemy and no children; a null group counts as clear.
	/// </summary>
	IEnumerator EnemyDieCheck()
	{
		int cnt = 0;

		foreach(Transform tf in MonsterGroup){
			if ( tf == null )
			{
				cnt++;
				continue;
			}
			
			int enemyCount = 0;
			for( int i = 0; i < tf.childCount; i++)
			{
				if( tf.GetChild(i).childCount > 0)
				{
					GameObject go = tf.GetChild(i).GetChild(0).gameObject;
					if ( EnemyManager.Instance.GetEnemy( go ) != null )
					{
						if ( EnemyManager.Instance.GetEnemy( go ).m_AI.IsDie == true )
							enemyCount++;
					}
					else
					{
						if ( go.transform.childCount > 0 )
						{
							go = go.transform.GetChild(0).gameObject;
							if ( EnemyManager.Instance.GetEnemy( go ) != null && EnemyManager.Instance.GetEnemy( go ).m_AI.IsDie == true )
								enemyCount++;
						}
						else
						{
							enemyCount++;
						}
					}
				}
				else
				{
					enemyCount++;
				}
			}
			
			if( enemyCount == tf.childCount)
			{
				cnt++;
			}
		}
		
		// Groups that are null or fully cleared are both counted in cnt, so this needs every entry
		// of MonsterGroup to qualify.
		if( MonsterGroup.Count == cnt)
		{			
			foreach(List<BlockEvent> list in blockList)
			{	
				list[0].GetComponent<Collider>().isTrigger = true;
				
				GameObject go = list[0].transform.parent.FindChild("EF_Wall").gameObject;
				StartCoroutine("BlockDisappear", go);
			}
			StartCoroutine("WallCheck");
			yield break;
		}

		yield return null;
		StartCoroutine("EnemyDieCheck");
	}

	IEnumerator BlockAppear( GameObject go)
	{
		// Stopping by name halts every running BlockDisappear on this component, so a fade-out
		// started earlier cannot deactivate a wall that is reappearing.
		StopCoroutine("BlockDisappear");

		go.GetComponent<Animation>().Play("EF_BlockRoot Appear");
		for(;;)
		{
			if( !go.GetComponent<Animation>().IsPlaying("EF_BlockRoot Appear"))
			{
				go.GetComponent<Animation>().Play("EF_BlockRoot");
				break;
			}

			yield return null;
		}
	}

	IEnumerator BlockDisappear( GameObject go)
	{
		go.GetComponent<Animation>().Play("EF_BlockRoot Disappear");
		for(;;)
		{
			if( !go.GetComponent<Animation>().IsPlaying("EF_BlockRoot Disappear"))
			{
				// The effect object is deactivated only once the disappear clip has finished.
				go.SetActive(false);
				break;
			}
			
			yield return null;
		}
	}
}
