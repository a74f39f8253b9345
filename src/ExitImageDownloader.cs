using UnityEngine;

public sealed class ExitImageDownloader : NonCreateSingleton<ExitImageDownloader>
{
	private string URL;

	// Use this for initialization
	void Awake()
	{
		// Kept across scene loads so the back key opens the exit popup in every scene.
		DontDestroyOnLoad(this.gameObject);
	}

	void Start ()
	{
	

	}
	
	// Update is called once per frame
	void Update ()
	{
		// The back key opens the exit popup.
		if (Input.GetKeyDown(KeyCode.Escape))
			UIManagerBase<ExitUIManager>.ShowUI(true);
	}
		
		

}
