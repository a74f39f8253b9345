/*
 * Shows the world boss portrait, a time-limited HP bar and the score during a world boss fight.
 * The constructor finds the sprites and the score label by name in two root objects and records
 * the bar's original scale. SetWorldBossBar starts an iTween that shrinks the bar to zero over the
 * remaining time and calls EndWorldBoss on WorldBossManager when it finishes. StopWorldBossBar
 * stops the tween and records the end time that PlayTime uses.
 */
using UnityEngine;

namespace Window
{
	public class BattleWorldBossWindow : WindowObject
	{
		private GameObject uiBoss;
		private GameObject uiScore;
		private UISprite spriteBossImage;
		private UILabel labelWorldBossScore;
		private GameObject goHPBar;
		private Transform tf_HPBar;
		private Vector3 defaultScale;
		private float defaultScale_X;
		private WorldBossType currentBossType;
		
		//플레이타임, 플레이타임 시간 함수용
		private float timeStart;
		private float timeEnd;
		
		public BattleWorldBossWindow(GameObject uiBoss, GameObject uiScore)
		{
			this.uiBoss = uiBoss;
			this.uiScore = uiScore;
			
			UISprite[] sprites = uiBoss.GetComponentsInChildren<UISprite>();
			foreach (UISprite sprite in sprites)
			{
				switch (sprite.name)
				{
				case "BossImage":
					spriteBossImage = sprite;
					break;
				case "HPBar":
					goHPBar = sprite.gameObject;
					tf_HPBar = sprite.transform;
					defaultScale = tf_HPBar.localScale;
					defaultScale_X = defaultScale.x;
					break;
				}
			}
		
			UILabel[] labels = uiScore.GetComponentsInChildren<UILabel>();
			foreach (UILabel label in labels)
			{
				switch (label.name)
				{
				case "labelWorldBossScore":
					labelWorldBossScore = label;
					break;
				}
			}
		}
		
		public string PlayTime
		{
			get
			{
				// Takes the Time.time elapsed between start and stop, floored to whole seconds;
				// 125.7 seconds becomes 02:05.
				int time = Mathf.FloorToInt( timeEnd - timeStart );
				int minute = time / 60;		// 몫 결과 = 분
				int second = time % 60;		// 나머지 결과 = 초
				
				// 문자열로 변환해서 리턴
				return minute.ToString("00") + ":" + second.ToString("00");
			}
		}
		
		
		public int Score
		{
			set { labelWorldBossScore.text = value.ToString(); }
		}
		
		public string BossName
		{
			get
			{
				// Empty until a boss type has been found by SetWorldBossBar.
				if (currentBossType != null)
				{
					return currentBossType.Value;
				}
				return string.Empty;
			}
		}
		
		public override void Destroy()
		{
		}
		
		public override void ShowWindow (bool show)
		{
			uiBoss.SetActive(show);
			uiScore.SetActive(show);
			// Showing the window resets the score to 0; hiding it stops the bar and records the
			// end time.
			if (show)
			{
				Score = 0;
			}
			else
			{
				StopWorldBossBar();	// 보스전을 빠져 나가면 사라지니까
			}
			
			base.ShowWindow (show);
		}
		public override void UpdateData ()
		{
		}
	
		
		public void SetWorldBossBar(byte bossType, float initPercent, float lastTime)
		{
			// ShowWindow(true) also resets the score to 0.
			ShowWindow( true );
			currentBossType = WorldBossType.GetByKey(bossType);
			if (currentBossType != null)
			{
				spriteBossImage.spriteName = currentBossType.SpriteName_Bar;
			}
			timeStart = Time.time;
			
			// TimeScale 에 관계 없이 줄어드는 바 
			StopWorldBossBar();
			// The bar starts at the given fraction of its original width: width 2 with initPercent
			// 0.4 gives 0.8, which then shrinks linearly to 0 over lastTime seconds.
			Vector3 ls = defaultScale;
			ls.x = defaultScale_X * initPercent;
			tf_HPBar.localScale = ls;
		
			iTween.ScaleTo(goHPBar, iTween.Hash
				(
					"ignoretimescale", true,
					"x", 0, "time", lastTime ,"easeType", iTween.EaseType.linear,
					"oncompletetarget", NonCreateSingleton<WorldBossManager>.Instance,
					"oncomplete", "EndWorldBoss"
				)
			);
		}
		
		public void StopWorldBossBar()
		{
			// 시간 측정 종료
			timeEnd = Time.time;
			// Also called from SetWorldBossBar, where it stops any earlier tween before a new one
			// starts on the same object.
			iTween.Stop( goHPBar );
		}
	}
}
