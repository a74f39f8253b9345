using UnityEngine;

/// <summary>
/// A door among a stage's traps (tagged "Trap"); EnemyObjectData keeps it with the trap's other
/// parts. The door's scene animation and collider do its work; nothing in the code drives it.
/// </summary>
public class ObstacleDoor : MonoBehaviour
{
}
