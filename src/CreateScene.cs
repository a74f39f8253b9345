using UnityEngine;
using Window;

/// <summary>
/// Opens the character screen as soon as the scene starts.
/// </summary>
public class CreateScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
        UIManagerBase<CharacterUIManager>.ShowUI(true, null);
	}
	
}
