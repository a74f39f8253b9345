using UnityEngine;

public class ChainComboManager : MonoBehaviour
{
}
