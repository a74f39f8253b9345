/*
 * Holds serializable records for stage dialogue. DialogData keeps a text key, speaker tag, side
 * and illustration tag; ScenarioIllustData keeps an illustration image name; ScenarioCharacterData
 * keeps a speaker's name key and image. Text is stored as keys and turned into localized strings
 * only when read.
 */
using UnityEngine;

/// <summary>
/// 스테이지 대화에 사용되기 위하여 만들어진 데이터 클래스
/// </summary>
[System.Serializable]
public class DialogData
{
	#region [Constant 변수]
	/// <summary>
	/// -1 marks a value that has not been set.
	/// </summary>
	public const int Empty = -1;
	
	public const int Left = 0;
	public const int Right = 1;
	#endregion
	
	#region [Member 변수]
	private int dialogTextKey;
	private int characterTag = Empty;
	private short position = Empty;
	private int illustTag = Empty;
	#endregion
	
	public int CharacterTag
	{
		get { return this.characterTag; }
		set { this.characterTag = value; }
	}

	public string DialogText
	{
		get { return LanguageUtil.ToDialogText(this.dialogTextKey); }
		// The setter expects the key as a decimal string, so "1024" is stored as 1024; non-numeric
		// input throws from int.Parse.
		set { this.dialogTextKey = int.Parse(value); }
	}

	public short Position
	{
		get { return this.position; }
		set { this.position = value; }
	}

	public int IllustTag
	{
		get { return this.illustTag; }
		set { this.illustTag = value; }
	}

	/// <summary>
	/// Clears the speaker and text key to Empty; position and illustration tag keep their values.
	/// </summary>
	public void Reset()
	{
		this.characterTag = Empty;
		this.dialogTextKey = Empty;
	}
}

[System.Serializable]
public class ScenarioIllustData
{
	#region [Member 변수]
	private string illustImg;
	#endregion
	
	public string IllustImg
	{
		get { return this.illustImg; }
		set { this.illustImg = value; }
	}

	public void Reset()
	{
		this.illustImg = string.Empty;
	}
}

[System.Serializable]
public class ScenarioCharacterData
{
	#region [Member 변수]
	private bool isMainChar;
	private Constants.Localize.E_LocalizeKey charNameKey;
	private string imageName;
	#endregion
	
	public bool IsMainChar
	{
		get { return this.isMainChar; }
		set { this.isMainChar = value; }
	}

	public string CharName
	{
		get { return LanguageUtil.ToText(this.charNameKey); }
		// The name is stored as a localize enum parsed from the given string, and turned back into
		// text on read.
		set { this.charNameKey = Constants.ToEnum<Constants.Localize.E_LocalizeKey>(value); }
	}

	public string ImageName
	{
		get { return this.imageName; }
		set { this.imageName = value; }
	}

	public void Reset()
	{
		this.charNameKey = 0;
		this.imageName = string.Empty;
	}
}
