using UnityEngine;

public class AIDataManager : MonoBehaviour
{
}
