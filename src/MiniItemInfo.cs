/*
 * Shows a small item-info popup. SetItem fills the reward icon and stat text, places the popup at
 * a given object and then lifts it several levels up the hierarchy. It resizes the background,
 * label and icon from the value the stat filler returns. Clicking the outer background plays the
 * disappear animation and destroys the popup when the animation ends.
 */
using UnityEngine;
using System.Collections;
using Window;
using System.Collections.Generic;

public class MiniItemInfo : MonoBehaviour
{
    private Transform myTransform;
    private Transform backgroundTF;
    private Transform labelTF;
    private Transform rewardItemTF;
    private GameObject myGameObject;
    private Animation myAnimation;

    private StatusInfoEquipData mStatusInfoEquipData;

    private Reward rewardItem;

    void Awake()
    {
        myTransform = this.transform;
        myGameObject = this.gameObject;
        myAnimation = this.GetComponent<Animation>();
        backgroundTF = myTransform.FindChild("Background");
        labelTF = backgroundTF.FindChild("Label");
        rewardItemTF = backgroundTF.FindChild("Item");
        rewardItem = new Reward(rewardItemTF, Reward.E_Mode.RewardItem);
        // backgroundTF now points to the inner "Background" child, so the later scaling applies to
        // it. labelTF and rewardItemTF were found under the outer one just before.
        backgroundTF = backgroundTF.FindChild("Background");

        // The click listener and the stat data are both bound to the outer "Background", looked up
        // again from the root.
        UIEventListener.Get(myTransform.FindChild("Background").gameObject).onClick = onClickedClose;
        mStatusInfoEquipData = new StatusInfoEquipData(myTransform.FindChild("Background").FindChild("Label"));
    }
  
    public void SetItem(GameObject go, ItemData.Item item)
    {
        rewardItem.SetItem(item.Num, 1, Constants.QuestEnum.E_GiftType.Item);
        // Parenting to go with a zero local position puts the popup at go's spot. Unity's parent
        // setter keeps the world position, so moving it six levels up keeps that spot while
        // changing the owner.
        myTransform.parent = go.transform;
        myTransform.localPosition = Vector3.zero;
        myTransform.parent = myTransform.parent.parent.parent.parent.parent.parent;
        // Only z is forced, to -10; x and y stay as computed under the new parent.
        myTransform.localPosition = new Vector3(myTransform.localPosition.x, myTransform.localPosition.y, -10.0f);
        myTransform.localScale = Vector3.one;

        // The returned value picks one of three layouts. -1 through 2 share the smallest, and 3
        // and 4 each add 19 to the background height (126, 145, 164) and to the label y (12, 31,
        // 50). Any other value leaves the previous layout in place.
        switch(mStatusInfoEquipData.SetItem(item, false, 0))
        {
            case -1:
            case 0:
            case 1:
            case 2:
                backgroundTF.localScale = new Vector3(backgroundTF.localScale.x, 126.0f, backgroundTF.localScale.z);
                labelTF.localPosition = new Vector3(labelTF.localPosition.x, 12.0f, labelTF.localPosition.z);
                rewardItemTF.localPosition = new Vector3(rewardItemTF.localPosition.x, 66.0f, rewardItemTF.localPosition.z);
                break;
            case 3:
                backgroundTF.localScale = new Vector3(backgroundTF.localScale.x, 145.0f, backgroundTF.localScale.z);
                labelTF.localPosition = new Vector3(labelTF.localPosition.x, 31.0f, labelTF.localPosition.z);
                rewardItemTF.localPosition = new Vector3(rewardItemTF.localPosition.x, 73.0f, rewardItemTF.localPosition.z);
                break;
            case 4:
                backgroundTF.localScale = new Vector3(backgroundTF.localScale.x, 164.0f, backgroundTF.localScale.z);
                labelTF.localPosition = new Vector3(labelTF.localPosition.x, 50.0f, labelTF.localPosition.z);
                rewardItemTF.localPosition = new Vector3(rewardItemTF.localPosition.x, 84.0f, rewardItemTF.localPosition.z);
                break;
        }
    }

    private void onClickedClose(GameObject go)
    {
        // Clicks while any animation is playing are ignored, so the disappear coroutine cannot be
        // started twice.
        if (myAnimation.isPlaying == false)
            StartCoroutine("waitForAnimation");
    }

    IEnumerator waitForAnimation()
    {
        myAnimation.Play("Item Info Disappear");

        while (myAnimation.IsPlaying("Item Info Disappear"))
            yield return null;

        // The whole popup object is destroyed, not just this component.
        Destroy(myGameObject);
    }
}
