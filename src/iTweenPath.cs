/*
 * Registers each enabled path component in a shared static dictionary under its lower-cased name,
 * so the static lookups match names regardless of case. OnEnable replaces any earlier entry with
 * the same name, so the most recently enabled component wins. GetPath copies the nodes into a new
 * array, while GetPathList returns the stored list itself, so a caller that edits it changes the
 * path. Both lookups log a message and return null for an unknown name.
 */
using UnityEngine;
using System.Collections.Generic;

public class iTweenPath : MonoBehaviour{
	public int nodeCount;
	
	public static Dictionary<string, iTweenPath> paths = new Dictionary<string,iTweenPath>();
	public List<Vector3> nodes = new List<Vector3>(){Vector3.zero,Vector3.zero};
	public string pathName = string.Empty;
	public Color pathColor = Color.magenta;
	public bool initialized = false;
	public string initialName = string.Empty;
	
	public List<Vector3> OriginPathList = new List<Vector3>(){Vector3.zero,Vector3.zero};

	public Vector3 ScaleVector = Vector3.one;

	public bool IsShowScalePath;

	void OnEnable(){
		if(paths.ContainsKey(pathName.ToLower()))
			paths.Remove(pathName.ToLower());
		paths.Add(pathName.ToLower(),this);
	}
	
	void OnDrawGizmosSelected(){
		if(enabled && nodes.Count > 0){

			// When IsShowScalePath is set this draws nodes; otherwise it draws OriginPathList.
			iTween.DrawPath(IsShowScalePath ? nodes.ToArray() : OriginPathList.ToArray(), pathColor);
		}
	}	
	
	public static Vector3[] GetPath(string requestedName){
		requestedName = requestedName.ToLower();
		if(paths.ContainsKey(requestedName)){
			return paths[requestedName].nodes.ToArray();
		}
		Debug.Log("No path with that name exists! Are you sure you wrote it correctly?");
		return null;
	}
	

	/**
		@brief	설정한 path의 벡터들을 가져오는 함수(해당하는 Path Name이 없는 경우 null return)
	 */
	public static List<Vector3> GetPathList(string requestedName){

		requestedName = requestedName.ToLower();

		if(paths.ContainsKey(requestedName)){

			return paths[requestedName].nodes;
		}

		Debug.Log("No path with that name exists! Are you sure you wrote it correctly?");

		return null;
	}
}
