using UnityEngine;

public class PlayerInput : MonoBehaviour
{
}
