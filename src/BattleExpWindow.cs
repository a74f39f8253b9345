/*
 * Drives the battle experience bar. It has a label, a front bar for experience already counted and
 * a back bar that previews the stage's full reward, both stretched to screen width at
 * construction. Reset loads the saved level and experience. SetReady sets the quest reward and a
 * per-kill share for countdown stages, and each IncreaseVirtualExp adds that share as virtual
 * experience that is not yet saved. UpdateData turns saved plus virtual experience into a level
 * and in-level progress, and setDisplay tweens both bars from the sizes remembered after the
 * previous call. On a level-up the bars first fill to full, then lastShowScale restarts them from
 * empty in the new level.
 */
using static Constants;
using System.Text;
using UnityEngine;

public class BattleExpWindow : Window.WindowObject
{
	private GameObject	uiExp;

	private Transform	expBar;
	private Transform	backExpBar;
	private Transform	expCover;
	/// <summary>
	/// Full bar width after setScale; every bar fraction is multiplied by this value.
	/// </summary>
	private float		expBarLength;
	private UILabel		label_exp;

	int		virtualLevel;
	public int VirtualLevel
	{
		get { return this.virtualLevel; }
		private set { this.virtualLevel = value; }
	}
	/// <summary>
	/// Whole quest reward set by SetReady; while it is zero the back bar stays hidden.
	/// </summary>
	float	gainExp;
	float	expPerMonster;
	/// <summary>
	/// Experience earned in this stage but not in save data; UpdateData and setDisplay add it to
	/// the saved value.
	/// </summary>
	float	gainedVirtualExp;
	public float	GainedVirtualExp { set { this.gainedVirtualExp = value; } }
	float	tweenTime = 0.5f;
	/// <summary>
	/// Bar sizes at the end of the last tween, used as the start of the next tween so the bars grow
	/// from where they stopped.
	/// </summary>
	Vector3	lastExpBarSize;
	Vector3	lastBackExpBarSize;
	/// <summary>
	/// Saved plus virtual experience as of the previous UpdateData, compared against the new total
	/// to detect a level-up.
	/// </summary>
	float	lastExp;
	StringBuilder sb = new StringBuilder(4);
	bool	isFinalDoubleExp = true;
	bool	isMax;

	float	displayedCurrentExp;
	float	displayedNeedExp;
	float	displayedTotalExp;
	/// <summary>
	/// A width of 0.01 rather than zero is used as the empty bar.
	/// </summary>
	Vector3	invisibleBarSize;

	public BattleExpWindow(GameObject uiExp)
	{
		this.uiExp = uiExp;
		Transform tf = uiExp.transform;

		this.gainExp = 0;
		this.VirtualLevel = 1;

		this.expBar = tf.FindChild("Exp Bar 01");
		this.backExpBar = tf.FindChild("Exp Bar 02");
		this.expCover = tf.FindChild("ExpCover");
		this.label_exp = tf.FindChild("Label Exp").GetComponent<UILabel>();

		this.setScale();
	}

	public override void Destroy() { }
	/// <summary>
	/// Stretches the cover to the screen width in UI units and scales both bars by the same ratio,
	/// so they keep their proportion to the cover. Example: a screen of 1280 with pixel adjustment
	/// 0.5 and cover width 320 gives 640 and a ratio of 2, so a bar 300 wide becomes 600.
	/// </summary>
	private void setScale()
	{
		float pixelRatio = UIRoot.GetPixelSizeAdjustment(this.uiExp);
		float expCoverWidth = this.expCover.localScale.x;
		float screenWidth = Screen.width;

		// 배경 백엔바
		float flag = screenWidth * pixelRatio;

		// 경험치바도 조정
		float fixedExpBarLength = flag / expCoverWidth;

		if (this.expCover != null)
		{
			this.expCover.localScale = new Vector3(flag, this.expCover.localScale.y, this.expCover.localScale.z);
		}

		if (this.backExpBar != null)
		{
			this.backExpBar.localScale = new Vector3(this.backExpBar.localScale.x * fixedExpBarLength, this.backExpBar.localScale.y, this.backExpBar.localScale.z);
			// A bottom-left pivot makes changes to the x scale grow and shrink the bar from its
			// left edge.
			this.backExpBar.GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
		}

		if (this.expBar != null)
		{
			this.expBar.localScale = new Vector3(this.expBar.localScale.x * fixedExpBarLength, this.expBar.localScale.y, this.expBar.localScale.z);
			this.expBarLength = this.expBar.localScale.x;
			this.expBar.GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
		}

		this.invisibleBarSize = new Vector3(0.01f, this.expBar.localScale.y, this.expBar.localScale.z);
	}

	/// <summary>
	/// Call before UpdateData in a new stage so the level-up check compares against saved
	/// experience; collapsing the remembered sizes makes the first tween start from empty.
	/// </summary>
	public void Reset()
	{
		this.VirtualLevel = SaveDataManager.Instance.m_PlayerLevel;
		this.lastExp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;
		ResetVirtualExp();
		this.lastExpBarSize = this.invisibleBarSize;
		this.lastBackExpBarSize = this.invisibleBarSize;
		this.isMax = false;
	}
	public void ResetVirtualExp()
	{
		this.gainExp = 0f;
		this.expPerMonster = 0f;
		this.gainedVirtualExp = 0f;
	}

	public override void ShowWindow(bool show)
	{
		this.uiExp.SetActive(show);
		base.ShowWindow(show);
	}

	public override void UpdateData()
	{
		// Nothing is drawn without player data, once the maximum level has been shown, or in the
		// loading and character creation scenes.
		if (SaveDataManager.Instance.m_PlayerLevel <= 0 || SaveDataManager.Instance.m_PlayerData == null || this.isMax)
		{
			return;
		}
		if (LoadingManager.loadedLevelName.Contains("ManagerLoading"))
		{
			return;
		}
		if (LoadingManager.loadedLevelName.Contains("Char_Create"))
		{
			return;
		}
		
		float currentExp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp + this.gainedVirtualExp;
		float duration = this.tweenTime;

		// GetLevel takes an int, so fractional per-kill shares are dropped when the level is
		// worked out.
		this.VirtualLevel = StatusDataManager.Instance.GetLevel((int)currentExp);

		int lastLevel = StatusDataManager.Instance.GetLevel((int)this.lastExp);
		int levelBaseExp = 0;

		this.displayedCurrentExp = currentExp;

		if (lastLevel < this.VirtualLevel) // 레벨업되었을 경우
		{
			CharacterManager.Instance.m_CharacterStatus.ReadStatus(true, true);
			ActionPointManager.Instance.OnVirtualLevelUP();
			// The index simplifies to lastLevel, the threshold where the old level ends. This
			// value only shortens the duration, because both branches below replace it. Example:
			// lastExp 80, threshold 100 and current 130 give 0.5 × 20 / 50 = 0.2 s to fill the old
			// bar, leaving 0.3 s for lastShowScale.
			this.displayedNeedExp = StatusDataManager.Instance.GetExp(this.VirtualLevel - (this.VirtualLevel - lastLevel));
			duration *= (this.displayedNeedExp - this.lastExp) / (this.displayedCurrentExp - this.lastExp);
		}
		if (this.VirtualLevel >= StatusDataManager.Instance.MaxLevel)
		{
			this.isMax = true;
						
			// At maximum level the bar shows the width of the last level span, and current is set
			// equal to it so the bar draws full.
			this.displayedNeedExp = StatusDataManager.Instance.GetExp(StatusDataManager.Instance.MaxLevel - 1) - StatusDataManager.Instance.GetExp(StatusDataManager.Instance.MaxLevel - 2);
			this.displayedCurrentExp = this.displayedNeedExp;
		}
		else
		{
			this.isMax = false;

			// Example: with GetExp(2) at 100, GetExp(3) at 250 and 130 experience at level 3, the
			// display reads 30/150.
			levelBaseExp = this.VirtualLevel > 1 ? StatusDataManager.Instance.GetExp(this.VirtualLevel - 1) : 0; // 레벨별로 필요한 총 경험치가 다르기 때문에 하나씩 뒤로 밀어줘야 오차 없이 구할수 있음.
			this.displayedNeedExp = StatusDataManager.Instance.GetExp(this.VirtualLevel);
			this.displayedCurrentExp -= levelBaseExp;
			this.displayedNeedExp -= levelBaseExp;
		}

		// The back bar target uses saved experience plus the whole reward and ignores virtual
		// experience.
		this.displayedTotalExp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp - levelBaseExp + gainExp;

		setDisplay(duration);

		// Stored after drawing so the next call measures its level-up against this one.
		this.lastExp = currentExp;
	}

	/// <summary>
	/// Runs as the onFinished callback of the full-bar tween after a level-up. It collapses both
	/// bars and tweens them to the new level's fraction over the rest of tweenTime, for example 0.5
	/// − 0.2 = 0.3 s; a zero value hides the bar instead.
	/// </summary>
	private void lastShowScale(UITweener tween)
	{
		this.expBar.localScale = this.invisibleBarSize;
		this.backExpBar.localScale = this.invisibleBarSize;
		float duration = this.tweenTime - tween.duration;

		if (this.displayedCurrentExp == 0)
		{
			expBar.gameObject.SetActive(false);
		}
		else
		{
			NGUITweenScale.Begin(expBar.gameObject, duration, new Vector3(this.expBarLength * this.displayedCurrentExp / this.displayedNeedExp, this.expBar.localScale.y, this.expBar.localScale.z));
		}
		if (this.displayedTotalExp == 0)
		{
			backExpBar.gameObject.SetActive(false);
		}
		else
		{
			NGUITweenScale.Begin(backExpBar.gameObject, duration, new Vector3(this.expBarLength * this.displayedTotalExp / this.displayedNeedExp, this.expBar.localScale.y, this.expBar.localScale.z));
		}
	}

	/// <summary>
	/// 비주얼한 건 [경험치 / 필요치]를 맞춰주고... 끝!
	/// </summary>
	private void setDisplay(float duration_)
	{
		this.sb.Length = 0;
		// Current is cast to int, while need is appended as a float.
		this.sb.Append("EXP ").Append((int)this.displayedCurrentExp).Append("/").Append(this.displayedNeedExp);
		this.label_exp.text = this.sb.ToString();
		
		if (this.expBar != null)
		{
			// When nothing has been earned at all, the front bar is hidden.
			if (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp + this.gainedVirtualExp == 0)
			{
				this.expBar.localScale = this.invisibleBarSize;
				this.expBar.gameObject.SetActive(false);
			}
			else
			{
				if (!this.expBar.gameObject.activeSelf)
				{
					this.expBar.gameObject.SetActive(true);
				}

				if (this.gainExp == 0)
				{
					this.backExpBar.gameObject.SetActive(false);
				}
				else if (!this.backExpBar.gameObject.activeSelf)
				{
					this.backExpBar.gameObject.SetActive(true);
				}

				this.expBar.localScale = this.lastExpBarSize;

				if (this.isMax)
				{
					this.lastExpBarSize.x = this.expBarLength;
					NGUITweenScale.Begin(expBar.gameObject, duration_, this.lastExpBarSize);
				}
				else
				{
					// A duration other than tweenTime means UpdateData detected a level-up, and
					// current at exactly zero means the new level has just started; level 1 never
					// takes this path.
					if (this.VirtualLevel > 1 && (duration_ != this.tweenTime || this.displayedCurrentExp == 0)) // 레벨업했을 경우 원 틱 앞서서 게이지 가득 채워줘야함
					{
						this.lastExpBarSize.x = this.expBarLength;
						NGUITweenScale.Begin(expBar.gameObject, duration_, this.lastExpBarSize).onFinished = lastShowScale;
						// Saved as the start size for the next tween; 0.1 is used when need is
						// zero, which avoids dividing by it.
						this.lastExpBarSize.x = this.displayedNeedExp == 0 ? 0.1f : (this.expBarLength * this.displayedCurrentExp / this.displayedNeedExp);
					}
					else
					{
						this.lastExpBarSize.x = this.expBarLength * this.displayedCurrentExp / this.displayedNeedExp;
						NGUITweenScale.Begin(expBar.gameObject, duration_, this.lastExpBarSize);
					}
				}
			}
		}

		if (this.backExpBar != null)
		{
			if (this.gainExp == 0)
			{
				this.backExpBar.localScale = this.invisibleBarSize;
				this.backExpBar.gameObject.SetActive(false);
			}
			else
			{
				if (!this.backExpBar.gameObject.activeSelf)
				{
					this.backExpBar.gameObject.SetActive(true);
				}

				// Stops any iTween running on the back bar before a new scale tween starts.
				iTween.Stop(backExpBar.gameObject);

				this.backExpBar.localScale = this.lastBackExpBarSize;

				if (this.isMax)
				{
					this.lastBackExpBarSize.x = this.expBarLength;
					NGUITweenScale.Begin(backExpBar.gameObject, duration_, this.lastBackExpBarSize);
				}
				else
				{
					if (this.VirtualLevel > 1 && (duration_ != this.tweenTime || this.displayedCurrentExp == 0)) // 레벨업했을 경우 원 틱 앞서서 게이지 가득 채워줘야함
					{
						this.lastBackExpBarSize.x = this.expBarLength;
						NGUITweenScale.Begin(backExpBar.gameObject, duration_, this.lastBackExpBarSize);
						// The back bar's tween into the new level also comes from lastShowScale,
						// which the front bar's callback starts.
						this.lastBackExpBarSize.x = this.expBarLength * this.displayedTotalExp / this.displayedNeedExp;
					}
					else
					{
						this.lastBackExpBarSize.x = this.expBarLength * this.displayedTotalExp / this.displayedNeedExp;
						NGUITweenScale.Begin(backExpBar.gameObject, duration_, this.lastBackExpBarSize);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only runs for countdown stages outside the trial tower and below the maximum level. Example:
	/// a reward of 100 with 10 monsters has the count doubled to 20, giving 5 per kill, so killing
	/// every monster adds half the reward.
	/// </summary>
	public void SetReady()
	{
		if (isStageCheck())
		{
			this.gainExp = StageManager.Instance.m_QuestData.RewardExp;
			int monsterCount = StageManager.Instance.m_StageData.StageMaxMonster;
			if (this.isFinalDoubleExp)
			{
				monsterCount *= 2;
			}
			this.expPerMonster = (float)StageManager.Instance.m_QuestData.RewardExp / monsterCount;
			UpdateData();
		}
	}
	private bool isStageCheck()
	{
		if (LoadingManager.IsTrialTowerDungeon)
		{
			return false;
		}
		if (StageManager.Instance == null)
		{
			return false;
		}
		if (this.VirtualLevel == StatusDataManager.Instance.MaxLevel)
		{
			return false;
		}
		if (StageManager.Instance.m_StageData.StageMode != STAGE_MODE.CountDown)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Call after SetReady; until then the share is zero and the bar does not move.
	/// </summary>
	public void IncreaseVirtualExp()
	{
		this.gainedVirtualExp += this.expPerMonster;
		UpdateData();
	}
}
