/*
 * Restarts the object's default Animation clip on loop, beginning playback Delay seconds into the
 * clip.
 */
using UnityEngine;

public class AniPlayDelay : MonoBehaviour
{
    public float Delay;

    void Start()
    {
        GetComponent<Animation>().wrapMode = WrapMode.Loop;

        GetComponent<Animation>().Stop();
        GetComponent<Animation>()[GetComponent<Animation>().clip.name].time = Delay;
        GetComponent<Animation>().Play();
    }
}
