using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Plays the scenario dialogs of the tutorials and cut-scenes. A dialog is named by scene, dialog
/// and area (SetScenario("Tutorial", "Lutin", "Scene#01")); its lines come from the scene's
/// dialog file "Data/Dialog/{scene}":
///   &lt;Dialog&gt;&lt;Talk Name="Lutin"&gt;&lt;Area Name="Scene#01"&gt;
///     &lt;Line Speaker="..." TextID="..."/&gt; ... &lt;/Area&gt;&lt;/Talk&gt;&lt;/Dialog&gt;
/// (TextID is a language table id, read with LanguageUtil.ToDialogText; a line without one shows
/// its Text attribute or its inner text). The lines show one at a time in the dialog box; a tap on
/// it shows the next, and after the last one the box closes and IsEndDialog turns true. A dialog
/// without lines ends on the next frame, so callers waiting for it to start and end go on.
/// </summary>
public class DialogManager : Singleton<DialogManager>
{
	public const string DialogPrefabPath = "Public/UI/Dialog/Dialog UI";
	const string DIALOG_DATA_PATH = "Data/Dialog/";

	private class DialogLine
	{
		public string Speaker;
		public string Text;
	}

	private bool isEndDialog = true;
	private List<DialogLine> lineList = new List<DialogLine>();
	private int lineIndex;

	private GameObject dialogUI;
	private UILabel labelSpeaker;
	private UILabel labelText;

	/// <summary>Scene name to its parsed dialog file.</summary>
	private Dictionary<string, XmlDocument> documentDic = new Dictionary<string, XmlDocument>();

	/// <summary>True while no dialog is playing.</summary>
	public bool IsEndDialog
	{
		get { return isEndDialog; }
	}

	/// <summary>Name of the dialog playing, "scene_dialog_area"; empty when none.</summary>
	public string CurrentDialogName { get; private set; }

	void Awake()
	{
		CurrentDialogName = string.Empty;
	}

	/// <summary>
	/// Starts a dialog, replacing the one playing. IsEndDialog is false from here until the last
	/// line has been tapped away.
	/// </summary>
	public void SetScenario(string sceneName, string dialogName, string areaName)
	{
		lineList = readLines(sceneName, dialogName, areaName);
		lineIndex = 0;
		isEndDialog = false;
		CurrentDialogName = sceneName + "_" + dialogName + "_" + areaName;

		if (lineList.Count == 0)
		{
			Constants.LogWarning("DialogManager: no lines for ", CurrentDialogName);
			hideDialogUI();
			return;
		}

		showLine();
	}

	/// <summary>Shows the next line, or ends the dialog after the last.</summary>
	public void NextDialog()
	{
		if (isEndDialog)
			return;

		lineIndex++;
		if (lineIndex >= lineList.Count)
			endDialog();
		else
			showLine();
	}

	void Update()
	{
		// A dialog without lines lasts one frame.
		if (!isEndDialog && lineList.Count == 0)
			endDialog();
	}

	private void endDialog()
	{
		isEndDialog = true;
		lineList.Clear();
		lineIndex = 0;
		CurrentDialogName = string.Empty;
		hideDialogUI();
	}

	private void showLine()
	{
		if (!makeDialogUI())
			return;

		DialogLine line = lineList[lineIndex];
		if (labelSpeaker != null)
			labelSpeaker.text = line.Speaker;
		if (labelText != null)
			labelText.text = line.Text;

		if (!dialogUI.activeSelf)
			dialogUI.SetActive(true);
	}

	private bool makeDialogUI()
	{
		if (dialogUI != null)
			return true;

		GameObject prefab = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>(DialogPrefabPath);
		if (prefab == null)
			return false;

		dialogUI = Instantiate(prefab) as GameObject;
		dialogUI.name = "Dialog UI";
		DontDestroyOnLoad(dialogUI);

		foreach (UILabel label in dialogUI.GetComponentsInChildren<UILabel>(true))
		{
			switch (label.name)
			{
				case "Label Name":
					labelSpeaker = label;
					break;
				case "Label Text":
					labelText = label;
					break;
			}
		}

		// A tap on the box, or on its "Btn Next" when it has one, goes on.
		UIEventListener.Get(dialogUI).onClick = onClickedNext;
		Transform btnNext = dialogUI.transform.FindChild("Btn Next");
		if (btnNext != null)
			UIEventListener.Get(btnNext.gameObject).onClick = onClickedNext;
		return true;
	}

	private void hideDialogUI()
	{
		if (dialogUI != null && dialogUI.activeSelf)
			dialogUI.SetActive(false);
	}

	private void onClickedNext(GameObject go)
	{
		NextDialog();
	}

	private List<DialogLine> readLines(string sceneName, string dialogName, string areaName)
	{
		List<DialogLine> lines = new List<DialogLine>();

		XmlDocument document = loadDocument(sceneName);
		if (document == null || document.DocumentElement == null)
			return lines;

		foreach (XmlNode talk in document.DocumentElement.ChildNodes)
		{
			if (talk.NodeType != XmlNodeType.Element || getAttribute(talk, "Name") != dialogName)
				continue;

			foreach (XmlNode area in talk.ChildNodes)
			{
				if (area.NodeType != XmlNodeType.Element || getAttribute(area, "Name") != areaName)
					continue;

				foreach (XmlNode node in area.ChildNodes)
				{
					if (node.NodeType != XmlNodeType.Element)
						continue;

					DialogLine line = new DialogLine();
					line.Speaker = readText(node, "SpeakerID", "Speaker", string.Empty);
					line.Text = readText(node, "TextID", "Text", node.InnerText.Trim());
					lines.Add(line);
				}
				return lines;
			}
		}
		return lines;
	}

	private XmlDocument loadDocument(string sceneName)
	{
		XmlDocument document;
		if (documentDic.TryGetValue(sceneName, out document))
			return document;

		document = null;
		TextAsset textAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(DIALOG_DATA_PATH + sceneName);
		if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
		{
			document = new XmlDocument();
			try
			{
				document.LoadXml(textAsset.text);
			}
			catch (XmlException e)
			{
				Constants.LogError("DialogManager: ", DIALOG_DATA_PATH, sceneName, " ", e.Message);
				document = null;
			}
		}
		documentDic[sceneName] = document;
		return document;
	}

	/// <summary>The text of a language id attribute, else of a plain attribute, else defaultText.</summary>
	private static string readText(XmlNode node, string idName, string textName, string defaultText)
	{
		int textID;
		string id = getAttribute(node, idName);
		if (!string.IsNullOrEmpty(id) && int.TryParse(id, out textID))
			return LanguageUtil.ToDialogText(textID);

		string text = getAttribute(node, textName);
		return text ?? defaultText;
	}

	private static string getAttribute(XmlNode node, string name)
	{
		if (node.Attributes == null)
			return null;
		XmlAttribute attribute = node.Attributes[name];
		return attribute != null ? attribute.Value : null;
	}
}
