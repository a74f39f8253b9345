/*
 * Draws an immediate-mode GUI every frame: source and result text areas, a target-language field,
 * an Init button that passes the credentials to MSTranslator, and a Translate button whose
 * callback writes either the translation or an error into the result area.
 */
using UnityEngine;

public class translate : MonoBehaviour {
	/// <summary>
	/// Set when a request is sent and cleared only in its callback, which keeps Translate disabled
	/// meanwhile.
	/// </summary>
	private bool isTranslating;
	public string clientId = "Your Client ID";
	public string clientSecret = "Your Client Secret";

	private string translateText = string.Empty;
	private string resultText = string.Empty;
	private string to = "ko";

	private int padding = 5;
	// Use this for initialization
	void Start () 
	{	
		
	}

	void OnGUI()
	{		
		Rect r = new Rect(10, 5, 200, 20);

		GUI.Label(r, "Translate Text");
		r.x += r.width + padding;
		GUI.Label(r, "Result Text");
		r.x += r.width + padding;
		r.width = 100;
		GUI.Label(r, "To");

		r.x = 5;
		r.y += 20 + padding;
		r.width = 200;
		r.height = 200;
		translateText = GUI.TextArea(r, translateText);
		r.x += r.width + padding;
		
		GUI.enabled = false;
		GUI.TextArea(r, resultText);
		GUI.enabled = true;
		r.x += r.width + padding;
		r.width = 100;
		r.height = 20;
		to = GUI.TextArea(r, to);		
		GUI.enabled = true;

		r.y += r.height + padding;
		if (GUI.Button(r, "Init"))
		{
			MSTranslator.Init(clientId, clientSecret);
		}
		r.y += r.height + padding;

		// Translate stays unclickable until MSTranslator.isInit is true and no request is pending.
		GUI.enabled = !isTranslating && MSTranslator.isInit;
		if (GUI.Button(r, "Translate"))
		{
			isTranslating = true;
			resultText = "Translating...";
			MSTranslator.Translate(translateText, to, (isSuccess, result) => {
				if (isSuccess)
				{
					resultText = result;
				}
				else
				{
					resultText = "Error!!\n" + result;
				}

				isTranslating = false;
			});
		}
		GUI.enabled = true;
	}
}
