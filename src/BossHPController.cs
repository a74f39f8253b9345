/*
 * Drives a multi-line boss health bar in the battle UI, where the HP range is split into hpLine
 * stacked bars colored from a list. SetHP sets up the scale and moves the gauge straight to the
 * given HP. AdjustHP starts a 0.25-second real-time tween toward a new HP, and LateUpdate advances
 * it each frame. Each change of the gauge recomputes the current line, which recolors the bar, and
 * the fill of the top line; a gauge of zero hides the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossHPController : MonoBehaviour
{
	float startBossGage;
	float valuePerLine;
	float scaleRate;
	float lastRealTime;
	float runningTime;
	float percentage;
	int currentHP;
	int maxHP;
	int hpLine;
	List<Color> lineColorList;
	float currentBossGage;
	int currentBossLineNum;
	readonly float tweenTime = 0.25f;

	int m_hpLine
	{
		get
		{
			if (hpLine == 0)
			{
				maxHP = 2;
			}
			return hpLine;
		}
		set
		{
			hpLine = value;
		}
	}
	List<Color> m_lineColorList
	{
		get
		{
			// Falls back to seven default colors whenever the list is missing or empty.
			if(lineColorList == null)
			{
				lineColorList = new List<Color>();
			}
			
			if(lineColorList.Count == 0)
			{
				lineColorList.Add(makeColor(220, 0, 0));
				lineColorList.Add(makeColor(255, 142, 0));
				lineColorList.Add(makeColor(255, 208, 0));
				lineColorList.Add(makeColor(121, 223, 16));
				lineColorList.Add(makeColor(7, 211, 255));
				lineColorList.Add(makeColor(25, 103, 238));
				lineColorList.Add(makeColor(127, 3, 254));
			}
			
			return lineColorList;
		}
		set
		{
			// A null argument keeps the current colors; any other value is copied into a new list.
			if(value == null)
			{
				return;
			}
			
			if(lineColorList != null)
			{
				lineColorList.Clear();
			}
			
			lineColorList = new List<Color>(value);
		}
	}
	
	float m_currentBossGage
	{
		get
		{
			return currentBossGage;
		}
		set
		{
			// Runs only when the value changes, so frames that leave the gauge at the same value
			// don't touch the window.
			if(currentBossGage != value)
			{
				currentBossGage = value;
				m_currentBossLineNum = (int)(currentBossGage / valuePerLine);
				
				if (currentBossGage == 0f)
				{
					UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.ShowWindow(false);
				}
				else
				{
					float rate = currentBossGage * scaleRate
						- m_currentBossLineNum * UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.HealthBarLegnth;
					UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.SetSize(rate);
				}
			}
		}
	}
	int m_currentBossLineNum
	{
		get{ return currentBossLineNum; }
		set
		{
			currentBossLineNum = value;
			
			UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.SetColor(getColorList(currentBossLineNum + 1), getColorList(currentBossLineNum));
			UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.SetBossLine(currentBossLineNum + 1);
		}
	}
	
	void OnDestroy()
	{
		if(UIManagerBase<BattleUIManager>.Instance != null)
			UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.ShowWindow(false);
	}
	
	public bool SetBossImageName(string bossName, string bossImageName, bool isFirstShow = false)
	{
		if(isFirstShow)
		{
			UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.ShowWindow(true);
		}
		
		// Returns true when this boss is already shown, leaving its texture and name as they are.
		if(UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.IsCurrentBoss(bossName))
		{
			return true;
		}
		
		UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.SetTexture(bossImageName);
		UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.SetBossName(bossName);
		
		return false;
	}
	
	public void SetHP(int curHP, int maxHP, int hpLine, List<Color> colorList)
	{
		currentHP = curHP;
		this.maxHP = maxHP;
		m_hpLine = hpLine;
		m_lineColorList = colorList;
		// valuePerLine is the HP held by one line, and scaleRate converts HP into bar length
		// across all lines.
		valuePerLine = (float)maxHP / (float)m_hpLine;
		scaleRate = m_hpLine * UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.HealthBarLegnth / maxHP;		// 가로칸수 * 라인당길이 / 최대체력;
		
		// Assigns the gauge directly, so the bar jumps to this HP without a tween.
		m_currentBossGage = currentHP;
	}
	
	public void AdjustHP(int curHP, string bossName, string bossImageName)
	{
		// HP is adjusted only when the window already shows this boss; for a different boss only
		// its image and name are set.
		if (SetBossImageName(bossName, bossImageName, true) == true)
		{
			AdjustHP(curHP);
		}
	}
	
	public void AdjustHP(int curHP)
	{
		currentHP = curHP;
		
		// The tween restarts from the value now on screen, so a hit during a running tween
		// continues from where the bar is.
		startBossGage = m_currentBossGage;
		runningTime = 0f;
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	void LateUpdate()
	{
		// Stops once the gauge reaches zero. realtimeSinceStartup keeps the tween independent of
		// Time.timeScale, and Mathf.Lerp clamps a percentage above 1 to the target HP.
		if (currentBossGage > 0f)
		{
			runningTime += Time.realtimeSinceStartup - lastRealTime;
			
			percentage = runningTime / tweenTime;
			m_currentBossGage = Mathf.Lerp(startBossGage, currentHP, percentage);
			lastRealTime = Time.realtimeSinceStartup;
		}
	}
	
	Color getColorList(int index)
	{
		// Turns the one-based index into a zero-based one. An index past the end wraps around:
		// index 9 with seven colors reads element 8 % 7 = 1.
		if((index = index-1) < 0)
		{
			return Color.clear;
		}
		
		if(index >= m_lineColorList.Count)
		{
			return m_lineColorList[index % m_lineColorList.Count];
		}
		
		return m_lineColorList[index];
	}
	
	Color makeColor(float r, float g, float b)
	{
		// Converts 0-255 channel values into Unity's 0-1 range.
		return new Color(r / 255, g / 255, b / 255);
	}
}
