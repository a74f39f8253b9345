/*
 * Shows pet slots for both sides of a league battle, each side wrapped in a
 * LeagueBattlePetWindowHelper and picked by the same position-and-isMine rule as the buff window.
 * The constructor subscribes to MultiDungeonManager's tag-match pet change and Destroy removes it,
 * so each instance needs Destroy to detach. ShowWindow drives addEvent and removeEvent, which
 * touch only the player's own side and make that side the only controllable one.
 */
using UnityEngine;

namespace Window
{
	/// <summary>
	/// 이 클래스는 배틀 화면에서 펫 정보를 표시하고,
	/// 이벤트에 따라 펫 상태값을 변경할 수 있는 아이디로 조작하는 UI이다.
	/// </summary>
	public class LeagueBattlePetWindow : WindowObject
	{
		GameObject uiPetLeft;
		GameObject uiPetRight;

		LeagueBattlePetWindowHelper mLeftPet;
		LeagueBattlePetWindowHelper mRightPet;

		public LeagueBattlePetWindow(GameObject uiPetLeft, GameObject uiPetRight)
		{
			this.uiPetLeft = uiPetLeft;
			this.uiPetRight = uiPetRight;
			mLeftPet = new LeagueBattlePetWindowHelper(uiPetLeft.transform);
			mRightPet = new LeagueBattlePetWindowHelper(uiPetRight.transform);
			NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchChangePet += onTagMatchChangePet;
		}

		public override void Destroy()
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchChangePet -= onTagMatchChangePet;
		}
		
		/// <summary>
		/// 이 UI를 활성/비활성
		/// </summary>
		public override void ShowWindow(bool show)
		{
			_goSetActive(uiPetLeft, show);
			_goSetActive(uiPetRight, show);

			if(show)
			{
				addEvent();
			}
			else
			{
				removeEvent();
			}
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			switch (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode)
			{
				case LeagueBattleUIManager.E_BattleMode.League:
					// League mode fills the player's side with link pets 0 to 2 and the AI side
					// with the UI manager's AI pet data, then places the two rows mirrored at x 28
					// and -28; TagMatch changes nothing here.
					SetMyPetSlot(NonCreateSingleton<PetManager>.Instance.GetLinkPet(0), NonCreateSingleton<PetManager>.Instance.GetLinkPet(1),NonCreateSingleton<PetManager>.Instance.GetLinkPet(2));
					SetAIPetSlot(UIManagerBase<LeagueBattleUIManager>.Instance.mAIPetData);

					uiPetLeft.transform.localPosition = new Vector3(28, -134, 0);
					uiPetRight.transform.localPosition = new Vector3(-28, -134, 0);
					break;
				case LeagueBattleUIManager.E_BattleMode.TagMatch:
					break;
			}
		}

		private LeagueBattlePetWindowHelper getBuffHelper(bool isMine)
		{
			// This reads as (myPosition == Left) == isMine: the player's row is the left one when
			// the player is on the left, otherwise the right one.
			bool isLeft = UIManagerBase<LeagueBattleUIManager>.Instance.mMyPosition == LeagueBattleUIManager.E_MyPositionState.Left == isMine;
			return isLeft ? mLeftPet : mRightPet;
		}

		public void SetMyPetSlot(params PetData[] arrPetData)
		{
			getBuffHelper(true).SetPetSlot(arrPetData);
		}

		public void SetAIPetSlot(params PetData[] arrPetData)
		{
			getBuffHelper(false).SetPetSlot(arrPetData);
		}

		/*------------------------------------------------------------------------*/
		// 펫 이벤트 처리

		private bool isEvent = false;
		/// <summary>
		/// Add PetData Changed Event to Public Event Object
		/// </summary>
		private void addEvent()
		{
			if(!isEvent)
			{
				isEvent = true;
				getBuffHelper(true).AddEvent();
				getBuffHelper(true).SetControllable(true);
				getBuffHelper(false).SetControllable(false);
			}
		}

		/// <summary>
		/// Remove PetDtaa Changed Event to Public Event Object
		/// </summary>
		private void removeEvent()
		{
			if(isEvent)
			{
				isEvent = false;
				getBuffHelper(true).RemoveEvent();
			}
		}

		/// <summary>
		/// Routes a tag-match pet change to that team's row, passing the slot index and cooldown
		/// flag through unchanged.
		/// </summary>
		private void onTagMatchChangePet(bool isMyTeam, int index, bool isCoolTime)
		{
			getBuffHelper(isMyTeam).ChangePet(index, isCoolTime);
		}
	}
}
