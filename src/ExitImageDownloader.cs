using UnityEngine;

public sealed class ExitImageDownloader : NonCreateSingleton<ExitImageDownloader>
{
	private string URL;

	// Use this for initialization
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Start ()
	{
	

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
		
		

}
