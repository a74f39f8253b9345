/*
 * Reads floor descriptions (scene name, image and display name) from one XML resource in Awake
 * into a public dictionary keyed by floor number. The numbers are not read from the XML; they are
 * assigned by position, so the order of child nodes decides which floor each entry describes.
 * Instance finds the component in the scene on first use and logs an error if there is none.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class InfinityTowerFloorDataManager : MonoBehaviour
{
	static InfinityTowerFloorDataManager instance;

	/// <summary>
	/// As a public field it is serialized by Unity, so the path can be changed in the inspector
	/// before Awake reads it.
	/// </summary>
	public string FloorDataPath = "Data/InfinityTower/FloorData";

	public Dictionary<int,FloorData> FloorDataDic = new Dictionary<int,FloorData>();

	private InfinityTowerFloorDataManager()
	{
		
	}
	
	
	public static InfinityTowerFloorDataManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(InfinityTowerFloorDataManager)) as InfinityTowerFloorDataManager;
				
				if(instance == null){
					Constants.LogError("Fail to get InfinityTowerFloorDataManager Instance");
				}
				
			}
			return instance;
		}
	}
	
	void OnApplicationQuit()
	{
		instance = null;
	}
	
	void Awake()
	{
		readFloorData(FloorDataPath);
	}

	void readFloorData(string path)
	{
		XmlDocument m_XmlDocument = new XmlDocument();
		TextAsset ta = (TextAsset)Resources.Load(path);
		m_XmlDocument.LoadXml(ta.text);
		XmlElement Tile_Element = m_XmlDocument.DocumentElement;
		Resources.UnloadAsset(ta);
		ta = null;
		
		XmlNodeList Tileset_Element_List = Tile_Element.ChildNodes;
		
		FloorDataDic.Clear();
		// The first node becomes floor 10, the second 20, and so on; a file of ten nodes fills
		// floors 10 through 100.
		int floor = 10;
		foreach (XmlNode Tileset in Tileset_Element_List)
		{
			FloorData floorData;
			floorData.SceneName = Tileset["SceneName"].InnerText;
			floorData.FloorImage = Tileset["FloorImage"].InnerText;
			floorData.FloorName = Tileset["FloorName"].InnerText;

			FloorDataDic.Add(floor, floorData);
			floor += 10;
		}
		
		Tile_Element = null;
		Tileset_Element_List = null;
		m_XmlDocument = null;
	}
}
