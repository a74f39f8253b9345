/// <summary>
/// An action mail in the present box (MAIL_LIST tab 0).
/// Its fields are DMailInfo's (the wire order the three present-box records share).
/// </summary>
public class DMailCheerInfo : DMailInfo
{
}
