/*
 * Client contract for events: two fetch calls deliver a ResponseStatus plus results through
 * callbacks, and the increment call takes an unsigned step count, so negative steps cannot be
 * passed.
 */
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
