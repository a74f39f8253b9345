using UnityEngine;

public class AutoTargeting : MonoBehaviour
{
}
