/*
 * Plays the icon's disappear animation as a coroutine, yields each frame until it stops, then
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class NPCDialogIconSetting : MonoBehaviour {

    public IEnumerator EndDialogIcon()
    {
        gameObject.GetComponent<Animation>().Play("Npc Dialog Icon Disappear");

        while (gameObject.GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
