using UnityEngine;

public class tk2dSlicedTweenScale : MonoBehaviour
{
}
