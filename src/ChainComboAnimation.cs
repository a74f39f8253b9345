using UnityEngine;

public class ChainComboAnimation : MonoBehaviour
{
}
