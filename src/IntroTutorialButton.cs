/*
 * On click, plays a sound chosen by the name of the root object, one for the food prompt and one
 * for the potion prompt. It then advances DirectionSetting to the next event and destroys the
 * whole root object.
 */
using UnityEngine;

public class IntroTutorialButton : MonoBehaviour {

    void OnClick()
    {
        if (gameObject.transform.root.name == "Intro Tutorial Food(Clone)")
        {
            SoundManager.Instance.PlayEffect("Effect/Direction/Intro/04.rareitem");
        }

        if (gameObject.transform.root.name == "Intro Tutorial Potion(Clone)")
        {
            SoundManager.Instance.PlayEffect("Effect/Direction/Intro/HealingWave_Shot");
        }

	    DirectionSetting.Instance.NextEvent();
        Destroy(transform.root.gameObject);
    }
}
