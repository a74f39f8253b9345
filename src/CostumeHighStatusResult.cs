/*
 * Fills a panel that shows a costume status before and after a change. Awake caches the GameObject
 * and both status labels and writes the localized description once. Callers then push texts
 * through SetBeforeLabel and SetAfterLabel and toggle visibility with SetActive.
 */
using static Constants;
using UnityEngine;

public class CostumeHighStatusResult : MonoBehaviour
{
    private UILabel labelAfterStatus;
    private UILabel labelBeforeStatus;

    private GameObject myGameObject;

    private void Awake()
    {
        myGameObject = gameObject;

        Transform myTr_Root = transform;

        labelAfterStatus = myTr_Root.FindChild("After Status Label").GetComponent<UILabel>();
        labelBeforeStatus = myTr_Root.FindChild("Before Status Label").GetComponent<UILabel>();

        UILabel label = myTr_Root.FindChild("Label description").GetComponent<UILabel>();

        if (label != null)
        {
            label.text = Localize.GetText(Localize.E_LocalizeKey.A962);
        }
    }

    public void SetActive(bool isActive)
    {
        // The Unity bool check is false for a destroyed object. The call is skipped when the
        // object already has the requested state.
        if (myGameObject)
        {
            if (myGameObject.activeSelf == isActive)
                return;

            myGameObject.SetActive(isActive);
        }
    }

    public void SetBeforeLabel(string text)
    {
        if (labelBeforeStatus != null)
        {
            labelBeforeStatus.text = text;
        }
    }

    public void SetAfterLabel(string text)
    {
        if (labelAfterStatus != null)
        {
            labelAfterStatus.text = text;
        }
    }
}
