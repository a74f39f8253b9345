/*
 * Wraps an NPC dialog object as a window. The constructor finds its label; ShowWindow toggles the
 * object before calling the base ShowWindow. SetNPCDialog fills the label with text the dialog
 * manager picks for a shop and print condition.
 */
using UnityEngine;

namespace Window
{
    public class NPCDialog : WindowObject
    {
        private GameObject uiNPCDialog;
        public UILabel npcLabel;

        public NPCDialog( GameObject uiMotherDialog )
        {
            uiNPCDialog = uiMotherDialog;

            UILabel[] Action = uiMotherDialog.GetComponentsInChildren<UILabel>();

            foreach (var control in Action)
            {
                // Either label name is accepted. If several match, the last one found is kept, and
                // each match has its text cleared.
                switch (control.name)
                {
                    case "NPC Label":
                    case "labelNpc":
                        {
                            npcLabel = control;
                            npcLabel.text = string.Empty;
                        }
                        break;
                }
            }
        }

        public override void Destroy()
        {
        }

        public override void UpdateData()
        {
        }

        public override void ShowWindow( bool show )
        {
            uiNPCDialog.SetActive( show );

            base.ShowWindow( show );
        }

        public void SetNPCDialog(NPCDialogData.ShopName name, NPCDialogData.PrintCondition con)
        {
            npcLabel.text = NPCDialogManager.Instance.GetDIalog(name, con);
        }
    }
}
