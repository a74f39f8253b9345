// Stand-in for NGUI (2.x API): UIAnchor, which pins its object to a side of
// the screen. The code only finds anchors by name; since nothing is drawn there is nothing to place.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
