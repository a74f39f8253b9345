/*
 * Loads the Infinity Tower scoring tables from XML text assets under Resources and answers score,
 * star, fame and regen lookups from them. Awake registers the instance and reads the time,
 * monster, star and fame tables. It then reads one regen-point table chosen by the player's class
 * in SaveDataManager, so that save data must exist before this object wakes. Every reader follows
 * the same steps: load the asset, parse it, release the asset, clear its collection, then add one
 * entry per child node of the root. Lookups return 0, or an all-zero struct, for keys missing from
 * the tables.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class InfinityTowerDataManager : MonoBehaviour
{
	const string timeScoreDataPath = "Data/InfinityTower/TimeScoreData";
	const string monsterScoreDataPath = "Data/InfinityTower/MonsterScoreData";
	const string scoreStarDataPath = "Data/InfinityTower/ScoreStarData";
	const string floorFameDataPath = "Data/InfinityTower/FloorFame";
	const string fighterRegenPointPath = "Data/InfinityTower/FighterRegenPoint";
	const string magicainRegenPointPath = "Data/InfinityTower/MagicainRegenPoint";

	/// <summary>
	/// Set by Awake, or found in the scene by Instance when still null.
	/// </summary>
	static InfinityTowerDataManager instance;

	/// <summary>
	/// After loading, this list is sorted by ascending ClearTime, and CalcTimeScore relies on that
	/// order.
	/// </summary>
	List<TimeScoreData> timeScoreDataDic = new List<TimeScoreData>();
	/// <summary>
	/// Maps a floor number to the score given for each monster on that floor.
	/// </summary>
	Dictionary<int, int> monsterScoreDataDic = new Dictionary<int, int>();
	Dictionary<int, ScoreStarData> scoreStarDataDic = new Dictionary<int, ScoreStarData>();
	Dictionary<int, FloorFameData> floorFameDataDic = new Dictionary<int, FloorFameData>();
	/// <summary>
	/// Keyed by scene name, and holds only the table for the player's class as it was at Awake.
	/// </summary>
	Dictionary<string, RegenPointData> regenPointDataDic = new Dictionary<string, RegenPointData>();

	private InfinityTowerDataManager()
	{

	}


	/// <summary>
	/// Searches the scene only while no instance is cached; if none is found it logs an error and
	/// returns null.
	/// </summary>
	public static InfinityTowerDataManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(InfinityTowerDataManager)) as InfinityTowerDataManager;

				if(instance == null){
					Constants.LogError("Fail to get InfinityTowerDataManager Instance");
				}

			}
			return instance;
		}
	}

	/// <summary>
	/// Clearing the static reference on quit makes a later Instance call search the scene again
	/// rather than return an object from the ended session.
	/// </summary>
	void OnApplicationQuit()
	{
		instance = null;
	}

	void Awake()
	{
		// Keeps the object, and the tables it loaded, alive across scene loads.
		DontDestroyOnLoad (this.gameObject);
		instance = this;

		readScoreData ();
		// Fighter reads the fighter table, and every other class reads the magician table.
		if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class == Constants.ChainComboEnum.E_Class.Fighter){
			readRegenPoint(fighterRegenPointPath);
		}else{
			readRegenPoint(magicainRegenPointPath);
		}
	}

	void readScoreData(){
		readTimeScore (timeScoreDataPath);
		readMonsterScore (monsterScoreDataPath);
		readScoreStar (scoreStarDataPath);
		readFloorFame (floorFameDataPath);
	}

	/// <summary>
	/// Each child node needs ClearTime and Score elements with integer text. A missing element
	/// leaves the indexer null and throws, and non-numeric text makes int.Parse throw. A missing
	/// resource makes ta null, so ta.text throws.
	/// </summary>
	private void readTimeScore(string path)
	{
		XmlDocument m_XmlDocument = new XmlDocument();
		TextAsset ta = (TextAsset)Resources.Load(path);
		m_XmlDocument.LoadXml(ta.text);
		XmlElement Tile_Element = m_XmlDocument.DocumentElement;
		// The text has already been parsed into the document, so the asset can be released here.
		Resources.UnloadAsset(ta);
		ta = null;

		XmlNodeList Tileset_Element_List = Tile_Element.ChildNodes;

		timeScoreDataDic.Clear();
		foreach (XmlNode Tileset in Tileset_Element_List)
		{
			TimeScoreData data;
			data.ClearTime = int.Parse(Tileset["ClearTime"].InnerText);
			data.Score = int.Parse(Tileset["Score"].InnerText);
						
			timeScoreDataDic.Add(data);
		}

		Tile_Element = null;
		Tileset_Element_List = null;
		m_XmlDocument = null;

		// Sorts ascending by ClearTime. For example, entries (120, 200) and (60, 300) become (60,
		// 300), (120, 200). List.Sort is not stable, so entries with equal times may end up in
		// either order.
		timeScoreDataDic.Sort (delegate (TimeScoreData a, TimeScoreData b) {
			if( a.ClearTime == b.ClearTime ){
				return 0;
			}else if( a.ClearTime > b.ClearTime ){
				return 1;
			}else{
				return -1;
			}
		});
	}

	private void readMonsterScore(string path)
	{
		XmlDocument m_XmlDocument = new XmlDocument();
		TextAsset ta = (TextAsset)Resources.Load(path);
		m_XmlDocument.LoadXml(ta.text);
		XmlElement Tile_Element = m_XmlDocument.DocumentElement;
		Resources.UnloadAsset(ta);
		ta = null;
		
		XmlNodeList Tileset_Element_List = Tile_Element.ChildNodes;
		
		monsterScoreDataDic.Clear();
		foreach (XmlNode Tileset in Tileset_Element_List)
		{
			// Add throws if two nodes have the same Floor.
			monsterScoreDataDic.Add(int.Parse(Tileset["Floor"].InnerText), int.Parse(Tileset["MonsterScore"].InnerText));
		}

		Tile_Element = null;
		Tileset_Element_List = null;
		m_XmlDocument = null;
	}

	private void readScoreStar(string path)
	{
		XmlDocument m_XmlDocument = new XmlDocument();
		TextAsset ta = (TextAsset)Resources.Load(path);
		m_XmlDocument.LoadXml(ta.text);
		XmlElement Tile_Element = m_XmlDocument.DocumentElement;
		Resources.UnloadAsset(ta);
		ta = null;
		
		XmlNodeList Tileset_Element_List = Tile_Element.ChildNodes;
		
		scoreStarDataDic.Clear();
		foreach (XmlNode Tileset in Tileset_Element_List)
		{
			ScoreStarData data;
			data.OneStar = int.Parse(Tileset["One"].InnerText);
			data.TwoStar = int.Parse(Tileset["Two"].InnerText);
			// Stores the One and Two thresholds under the floor; a repeated Floor throws.
			scoreStarDataDic.Add(int.Parse(Tileset["Floor"].InnerText), data);
		}
		
		Tile_Element = null;
		Tileset_Element_List = null;
		m_XmlDocument = null;
	}

	private void readFloorFame(string path)
	{
		XmlDocument m_XmlDocument = new XmlDocument();
		TextAsset ta = (TextAsset)Resources.Load(path);
		m_XmlDocument.LoadXml(ta.text);
		XmlElement Tile_Element = m_XmlDocument.DocumentElement;
		Resources.UnloadAsset(ta);
		ta = null;
		
		XmlNodeList Tileset_Element_List = Tile_Element.ChildNodes;
		
		floorFameDataDic.Clear();
		foreach (XmlNode Tileset in Tileset_Element_List)
		{
			FloorFameData floorFameData;
			floorFameData.Fame = int.Parse(Tileset["Fame"].InnerText);
			floorFameData.ClearFame = int.Parse(Tileset["ClearFame"].InnerText);
			floorFameDataDic.Add(int.Parse(Tileset["Floor"].InnerText), floorFameData);
		}
		
		Tile_Element = null;
		Tileset_Element_List = null;
		m_XmlDocument = null;
	}

	private void readRegenPoint(string path)
	{
		XmlDocument m_XmlDocument = new XmlDocument();
		TextAsset ta = (TextAsset)Resources.Load(path);
		m_XmlDocument.LoadXml(ta.text);
		XmlElement Tile_Element = m_XmlDocument.DocumentElement;
		Resources.UnloadAsset(ta);
		ta = null;
		
		XmlNodeList Tileset_Element_List = Tile_Element.ChildNodes;
		
		regenPointDataDic.Clear();
		foreach (XmlNode Tileset in Tileset_Element_List)
		{
			RegenPointData data;
			data.HPRegen = int.Parse(Tileset["HPRegen"].InnerText);
			data.MPRegen = int.Parse(Tileset["MPRegen"].InnerText);
			// Keyed by the Scene text; a repeated scene name throws.
			regenPointDataDic.Add(Tileset["Scene"].InnerText, data);
		}
		
		Tile_Element = null;
		Tileset_Element_List = null;
		m_XmlDocument = null;
	}

	/// <summary>
	/// Multiplies the floor's per-monster score by the count. For example, floor 20 at 5 per
	/// monster with 7 monsters gives 35. An unknown floor gives 0.
	/// </summary>
	public int CalcMonsterScore(int floor, int monsterCount){
		if( monsterScoreDataDic.ContainsKey(floor) ){
			return  monsterScoreDataDic[floor] * monsterCount;
		}
		return 0;
	}

	/// <summary>
	/// Returns the score of the first entry whose ClearTime is at least time. With (60, 300) and
	/// (120, 200): time 60 gives 300, time 90 gives 200, and time 150 is slower than every entry
	/// and gives 0.
	/// </summary>
	public int CalcTimeScore(int time){
		foreach(TimeScoreData data in timeScoreDataDic)
		{
			if( data.ClearTime >= time ){
				return  data.Score;
			}
		}
		return 0;
	}

	/// <summary>
	/// A score at or below OneStar gives 1, at or below TwoStar gives 2, and anything higher gives
	/// 3. For example, with One = 1000 and Two = 2000, a score of 1500 gives 2 and 2500 gives 3. An
	/// unknown floor gives 0.
	/// </summary>
	public int CalcScoreStar(int floor, int score){
		if( scoreStarDataDic.ContainsKey(floor) ){
			ScoreStarData data = scoreStarDataDic[floor];
			if( data.OneStar >= score ){
				return 1;
			}
			else if( data.TwoStar >= score ){
				return 2;
			}else{
				return 3;
			}
		}
		return 0;
	}

	/// <summary>
	/// For a known floor, fame always receives Fame, and ClearFame is returned only when isClear is
	/// true. An unknown floor yields 0 for both.
	/// </summary>
	public int GetFloorFame(int floor, out int fame, bool isClear){
		fame = 0;
		if( floorFameDataDic.ContainsKey(floor) ){
			fame = floorFameDataDic[floor].Fame;	
			if( isClear ){
				return floorFameDataDic[floor].ClearFame;
			}
		}
		return 0;
	}

	/// <summary>
	/// Starts from zero regen, so a scene missing from the table gives no recovery.
	/// </summary>
	public RegenPointData GetRegenPoint(string sceneName){
		RegenPointData data;
		data.HPRegen = 0;
		data.MPRegen = 0;
		if (regenPointDataDic.ContainsKey (sceneName)) {
			data = regenPointDataDic[sceneName];	
		}
		return data;
	}
}
