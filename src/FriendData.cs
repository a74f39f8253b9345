using UnityEngine;

public class FriendData : MonoBehaviour
{
}
