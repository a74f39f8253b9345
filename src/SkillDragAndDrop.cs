/*
 * Lets a skill slot be dragged in the skill UI. A drag spawns a copy of Original that follows the
 * pointer. Dropping onto an equip slot equips or swaps a skill, and releasing an equipped slot
 * away from the equip area unequips it. The three handlers are NGUI pointer messages: OnDrag
 * creates and moves the copy, OnDrop runs on the slot under the pointer with the dragged object as
 * go, and OnPress on release destroys the copy. Slot objects are named by their slot number, which
 * int.Parse reads for every SkillManager call, so a non-numeric name throws.
 */
using UnityEngine;

public class SkillDragAndDrop : MonoBehaviour {

	// 드래그로 생성했던 오브젝트.
	// Clone
	public GameObject Original;
	
	/// <summary>
	/// Copy made on the first drag that qualifies. Destroy on release makes it compare equal to
	/// null under Unity's equality, so the next drag makes a new copy.
	/// </summary>
	private GameObject clone;
	private Transform cloneTF;
	private Transform myTransform;
	
	void Awake() {
		myTransform = transform;
		for (Transform temp = myTransform; temp.parent != null; temp = temp.parent) {
		}
	}
	
	void OnPress (bool isPressed) {
		// 땜.
		if (isPressed == false) {
			if(clone != null) {
				// 스킬 장착에서 스킬 장착해제
				if(myTransform.parent.name == "Skill Equip")
				{
					// The ray starts from the skill UI manager's own camera. It uses the last
					// touch, or the mouse when no touch is active, and is tested only against the
					// "UI Depth 01" layer.
					Ray ray;
					if(Input.touchCount > 0)
						ray = UIManagerBase<SkillUIManager>.Instance.transform.FindChild("Camera").GetComponent<Camera>().ScreenPointToRay(Input.GetTouch(Input.touchCount-1).position);
					else
						ray = UIManagerBase<SkillUIManager>.Instance.transform.FindChild("Camera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
				    if(Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("UI Depth 01")))
				    {
				    	// A release over a collider inside the equip area does not unequip. Only
				    	// hits elsewhere unequip, and only those play the sound.
				    	if(hit.collider.transform.parent.name != "Skill Equip" &&
				    		SkillManager.Instance.SkillUnEquip(int.Parse(name), true)==true)
				    	{
						    Constants.Log("스킬 장착 해제 성공");
						    Constants.Log("skill unequip success");
						    UIManagerBase<SkillUIManager>.Instance.m_SkillEquipWindow.UpdateData();
						    SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0.0f);//11 09
					   	}
				    }
				    else
				    {
				    	// A release over no UI collider at all also unequips the slot, but without
				    	// a sound.
				    	if(SkillManager.Instance.SkillUnEquip(int.Parse(name), true)==true)
					    {
						    Constants.Log("스킬 장착 해제 성공");
						    Constants.Log("skill unequip success");
						    UIManagerBase<SkillUIManager>.Instance.m_SkillEquipWindow.UpdateData();
					   	}
				    }
			    }
				// The copy is destroyed on every release, whether or not anything changed.
				Destroy(clone);				
			}
		}
	}
	
	void OnDrag (Vector2 delta) {
		// 패시브인지 구별
		if(myTransform.parent.name != "Skill Passive") {
			// Active skills drag only from an equip slot, or from the skill list when the selected
			// skill has been learned. Passive slots never drag.
			if(myTransform.parent.name == "Skill Equip" || UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillIsLearn) {
				if(Original.transform.parent.gameObject.activeSelf) {
					if( Original != null && clone == null)
					{
						//Slot Item Instance of Item Data. 
						clone = (GameObject) GameObject.Instantiate(Original);
						cloneTF = clone.transform;
						cloneTF.parent = myTransform;
						cloneTF.localPosition = new Vector3(0, 0, -8);
						cloneTF.localScale = new Vector3(1, 1, 1);
					}
					// The pointer is converted at depth 0 and only x and y are taken, so the copy
					// keeps its current z while it follows the touch.
					Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0.0f));
					cloneTF.position = new Vector3(pos.x, pos.y, cloneTF.position.z);
				}
			}
		}
	}
	
	void OnDrop (GameObject go) {
		//장착창으로, 
		if(go.transform.parent.name == "Skill Active" && myTransform.parent.name == "Skill Equip") {//장착 
			Constants.Log("Skill Active: ", int.Parse(go.name));
			if(UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillIsLearn
				&& SkillManager.Instance.SkillEquip(int.Parse(name), UIManagerBase<SkillUIManager>.Instance.m_SkillWindow.clickedSkillData.Num, true)==true)
			{
			    Constants.Log("스킬 장착 성공");
			    Constants.Log("skill equip success");
			    UIManagerBase<SkillUIManager>.Instance.m_SkillEquipWindow.UpdateData();
			    SoundManager.Instance.PlayEffect("Effect/UI/c6_item_select", 0.0f);//11 09
			}
		} else if(go.transform.parent.name == "Skill Equip" && myTransform.parent.name == "Skill Equip") {//교체
			SkillData.Active skill = SkillManager.Instance.GetActiveSkill(int.Parse(go.name));
			if(skill != null
				&& SkillManager.Instance.SkillMove(int.Parse(go.name), int.Parse(name), true)==true)
			{
			    Constants.Log("스킬 자리바꾸기 성공");
			    Constants.Log("skill change success");
			    UIManagerBase<SkillUIManager>.Instance.m_SkillEquipWindow.UpdateData();
			    SoundManager.Instance.PlayEffect("Effect/UI/c6_item_select", 0.0f);//11 09
			}
		}
	}
}
