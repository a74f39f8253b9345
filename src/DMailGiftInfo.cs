/// <summary>
/// A gift in the present box (MAIL_LIST tab 1): name is "title:description"; etype 1 has no due date.
/// Its fields are DMailInfo's (the wire order the three present-box records share).
/// </summary>
public class DMailGiftInfo : DMailInfo
{
}
