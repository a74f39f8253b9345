/*
 * Opens the UIManagerSample screen on the first touch, and clears eventStart once that screen is
 * hidden so a later touch can open it again.
 */
using UnityEngine;

internal class EventSample : UIShowEventBase
{
	protected override Constants.Localize.E_LocalizeKey npcNameKey
	{
		get { return default(Constants.Localize.E_LocalizeKey); }
	}

	void Awake()
	{
		onTouched = OnTouched;
	}

	void OnTouched()
	{
	    if (!eventStart)
	    {
	        eventStart = true;
	        UIManagerBase<UIManagerSample>.ShowUI(true);
	    }
	}

	void Update()
	{
		if(!UIManagerBase<UIManagerSample>.IsVisible)
		{
		    eventStart = false;
		}
	}
}
