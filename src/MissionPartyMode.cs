/*
 * Runs a single/party toggle pair. Single mode is forced on each time the component is enabled,
 * and callers can lock both checkboxes by switching off their colliders.
 */
using UnityEngine;

public class MissionPartyMode : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The colliders are cached here, and SetColliderEnable skips any that is still null.
		colSingle = BtnSingle.GetComponent<Collider>();
		colParty = BtnParty.GetComponent<Collider>();
	}

    [SerializeField]
    private UICheckboxAdvanced BtnSingle;
    [SerializeField]
    private UICheckboxAdvanced BtnParty;

    private Collider colSingle;
    private Collider colParty;

    public bool IsSingleMode
    {
        get
        {
            // With no single checkbox assigned, the mode reads as party.
            if(BtnSingle == null)
            {
                return false;
            }
            return BtnSingle.isChecked;
        }
    }

    void OnEnable()
    {
        if (BtnSingle == null)
            return;

        if (BtnSingle.isChecked == true)
            return;

        BtnSingle.isChecked = true;
    }

    public void SetColliderEnable(bool isEnable)
    {
        if (colSingle != null)
        {
            colSingle.enabled = isEnable;
        }
        if(colParty != null)
        {
            colParty.enabled = isEnable;
        }
    }
}
