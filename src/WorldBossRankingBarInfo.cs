/*
 * Draggable list bar that shows one world-boss ranking row. init finds the labels, the profile
 * texture and the selection highlight by child name. SetData dispatches on T to one of two setData
 * overloads. Each overload fills the row only when mode matches its data type: Legend for
 * DWorldBossLegend, All for DWorldBossRank. Both overloads store the image URL and mark it for
 * download, and Download performs that download once.
 */
using UnityEngine;
using DraggableHelperNamespace;

public class WorldBossRankingBarInfo : BaseDraggableBar
{
	public enum E_Mode
	{
		Legend,	// See : DWorldBossLegend 클래스
		All,	// See : DWorldBossRank 클래스
	}

	public E_Mode mode = E_Mode.Legend;

	/// <summary>
	/// Write-only; it toggles the highlight only when the value changes.
	/// </summary>
	bool isMySelf
	{
		set
		{
			if (goSelected && goSelected.activeSelf != value)
				goSelected.SetActive(value);
		}
	}

	UILabel labelDate, labelName, labelRank, labelScore;
	GameObject goSelected;
	GameObject goTextureProfile;
	bool isProfileDownload;
	string imageURL;

	protected override void init()
	{
		_FindObject("Label Date", out labelDate, "Label Name", out labelName, "Label Rank", out labelRank, "Label Score", out labelScore);

		var baseChild = transform.GetChild(0);
		goTextureProfile = baseChild.FindChild("cover").FindChild("Texture Anchor").FindChild("Texture Profile").gameObject;
		goSelected = baseChild.FindChild("selected").gameObject;
	}

	public override void SetData<T>(T data, int flag)
	{
		base.SetData<T>(data, flag);

		// Dispatch uses the type parameter T; for any other T, only the base class handles the
		// data.
		var type = typeof(T);
		if (type == typeof(DWorldBossLegend))
		{
			setData(data as DWorldBossLegend);
		}
		else if (type == typeof(DWorldBossRank))
		{
			setData(data as DWorldBossRank);
		}
	}

	void setData(DWorldBossLegend data)
	{
		if (mode == E_Mode.Legend)
		{
			string s;
			Constants.TimeStampUtcToString(data.insert_dt, 0, out s);	// 년도 월 일 형식으로.
			labelDate.text = s;

			labelName.text = data.name;
			// Legend rows always show rank 1, formatted with the A451 string.
			labelRank.text = string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A451), 1);
			labelScore.text = data.score.ToString();
			isMySelf = false;

			isProfileDownload = true;
			imageURL = data.img;
		}
	}

	void setData(DWorldBossRank data)
	{
		if (mode == E_Mode.All)
		{
			labelName.text = data.name;
			labelRank.text = string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A451), data.rank);
			labelScore.text = data.score.ToString();
			// A my_rank value of 1 marks this row as the player's own and turns on the highlight.
			isMySelf = data.my_rank == 1;

			isProfileDownload = true;
			imageURL = data.img_url;	// 길드 이미지URL
		}
	}

	// 드래그가 끝나면 다운로드 시작.
	void Download()
	{
		// The flag limits each setData to one download; further calls do nothing until new data
		// arrives.
		if (isProfileDownload)
		{
			isProfileDownload = false;
			NonCreateSingleton<LoginManager>.Instance.ImageFromURL(imageURL, goTextureProfile);
		}
	}
}
