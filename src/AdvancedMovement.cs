using UnityEngine;

public class AdvancedMovement : MonoBehaviour
{
}
