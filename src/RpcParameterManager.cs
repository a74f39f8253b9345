/// <summary>
/// Values passed in a character's synchronised actions.
/// </summary>
public class RpcParameterManager
{
	/// <summary>
	/// A move along the character's own axes, sent in the x of a move's vector (whose z is the
	/// speed). The values start at 100000, the x that the skills' forward moves pass, so that no
	/// real world-space speed is taken for one.
	/// </summary>
	public enum EActionType
	{
		MoveFoward = 100000,
		MoveBack = 100001,
		MoveLeft = 100002,
		MoveRight = 100003,
	}
}
