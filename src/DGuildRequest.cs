/// <summary>
/// A request to join my guild (guild manage list). Public fields are the wire order.
/// </summary>
public class DGuildRequest
{
	public int seq;
	public int cid;
	public string name;
	public byte level;
	public byte job;
	public string img_url;

	public DGuildRequest() {}
}
