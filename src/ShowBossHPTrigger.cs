/*
 * Shows the battle boss window once, when the player or a boss enemy first enters the trigger.
 */
using UnityEngine;

public class ShowBossHPTrigger : MonoBehaviour {

    private bool isPass = false;

    void OnTriggerEnter(Collider col)
    {
        if (!isPass)
        {
            // && binds first, so BossAI is required only for the Enemy tag.
            if (col.tag == "Player" || col.tag == "Enemy" && col.GetComponent<BossAI>() != null)
            {
                UIManagerBase<BattleUIManager>.Instance.m_BattleBossWindow.ShowWindow(true);
                isPass = true;
            }
        }
    }
}
