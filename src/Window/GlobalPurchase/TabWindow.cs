using System.Collections;
using UnityEngine;

using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window.GlobalPurchase
{
	/// <summary>
	/// Tab bar of the purchase screen; the gold tab only gets a click handler when a character's
	/// save data is loaded at construction time.
	/// </summary>
	public class TabWindow : WindowObject
	{
		//==========================
		// 변수
		//==========================

		// UI 정보
		private GameObject uiTab = null;
		private UICheckboxAdvanced checkboxCash = null;
		private UICheckboxAdvanced checkboxGold = null;

		// 코루틴 정보
		private Animation ani = null;
		private bool isWaitAni = false;


		//==========================
		// 클래스
		//==========================
		public TabWindow(GameObject uiTab)
		{
			// Initalize
			this.uiTab = (uiTab);

			// Fixed once here: if the character is loaded later, the gold tab stays locked until
			// this window is rebuilt.
			bool bWaitCharacterLogin = false;
			if (CharacterUIManager.IsVisible ||
				SaveDataManager.Instance == null ||
				SaveDataManager.Instance && SaveDataManager.Instance.m_PlayerData == null)
			{
				bWaitCharacterLogin = true;
			}

			checkboxCash = (uiTab.transform.FindChild("TabCash").GetComponent<UICheckboxAdvanced>());
			checkboxGold = (uiTab.transform.FindChild("TabGold").GetComponent<UICheckboxAdvanced>());
			UIEventListener.Get(uiTab.transform.FindChild("BtnExit").gameObject).onClick = (onClickedExit);
			UIEventListener.Get(uiTab.transform.FindChild("TabCash").gameObject).onClick = (onClickedCashTab);
			if (bWaitCharacterLogin)
			{
				// Disabling the checkbox and skipping the click handler together keep a locked
				// gold tab from changing the content mode.
				checkboxGold.enabled = false;
			}
			else
			{
				UIEventListener.Get(uiTab.transform.FindChild("TabGold").gameObject).onClick = (onClickedGoldTab);
			}

			// 로컬라이징 셋팅
			foreach (UILabel label in uiTab.GetComponentsInChildren<UILabel>())
			{
				// Labels are matched by their parent's name, so a tab label must sit directly
				// under the "TabCash" or "TabGold" object.
				switch (label.transform.parent.name)
				{
					case "TabCash":
					{
						label.text = (NGUILocalization.instance.Get(E_LocalizeKey.A554));
					} break;
					case "TabGold":
					{
						label.text = (NGUILocalization.instance.Get(E_LocalizeKey.A555));
					} break;
				}
			}

			// Get Sub Objects
			this.ani = uiTab.transform.parent.GetComponent<Animation>();
		}

		/// <summary> 골드 탭 선택 표기하기 </summary>
		public UICheckboxAdvanced CheckboxGold
		{
			get { return checkboxGold; }
		}

		/// <summary> 캐쉬 탭 선택 표기하기 </summary>
		public UICheckboxAdvanced CheckboxCash
		{
			get { return checkboxCash; }
		}

		/// <summary> 화면 닫하기 처리하기 </summary>
		public override void Destroy()
		{
		}

		/// <summary> 윈도우 띄우기 </summary>
		public override void ShowWindow(bool show)
		{
			uiTab.SetActive(show);
			base.ShowWindow(show);
		}

		/// <summary> UI 컨텐츠 갱신하기 </summary>
		public override void UpdateData()
		{
		}

		//==========================
		// 콜백 함수
		//==========================

		/// <summary>
		/// 애니메이션 끝날때까지 기다린다.
		/// </summary>
		private IEnumerator WaitForAnimation()
		{
			// Closing is deferred until the disappear animation finishes so the screen is not
			// hidden mid-animation.
			while (ani.isPlaying)
			{
				yield return null;
			}

			UIManagerBase<GlobalPurchaseUIManager>.ShowUI(false);
		}

		/// <summary>
		/// Exit 버튼을 클릭했을때 콜백
		/// </summary>
		/// <param name="go"></param>
		private void onClickedExit(GameObject go)
		{
			// Guards against repeated exit clicks starting several close coroutines; the flag is
			// never cleared, so this window closes once.
			if (!isWaitAni)
			{
				isWaitAni = true;

				SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);

				ani.Play("Global Purchase Disappear");

				// Run on the manager's instance because this window is not a MonoBehaviour and
				// cannot start coroutines itself.
				UIManagerBase<GlobalPurchaseUIManager>.Instance.StartCoroutine( WaitForAnimation() );
			}
		}

		/// <summary> 캐쉬 탭 버튼 클릭 콜백 </summary>
		private void onClickedCashTab(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
			UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.e_Mode = ContentWindow.E_Mode.Cash;
		}

		/// <summary> 골드 탭 버튼 클릭 콜백 </summary>
		private void onClickedGoldTab(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0);
			UIManagerBase<GlobalPurchaseUIManager>.Instance.m_ContentWindow.e_Mode = ContentWindow.E_Mode.Gold;
		}
	}
}
