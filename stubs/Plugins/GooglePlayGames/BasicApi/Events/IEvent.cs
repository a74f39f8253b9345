// Stand-in for the Google Play Games plug-in (GooglePlayGames.BasicApi.Events.IEvent): the event that
// src's IEventsClient callbacks carry. src reads none of its members.
namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
	}
}
