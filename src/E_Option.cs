/// <summary>
/// How a friend row shows (the flag that the friend management list gives FriendBarInfo.SetData):
/// a friend (delete button), a search result (add button) or a request (accept and refuse).
/// </summary>
public enum E_Option
{
	Management,
	Search,
	Notice,
}
