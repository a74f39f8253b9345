// Stand-in for the iTween Visual Editor (iTweenEvent): a named tween kept on an object with its
// arguments (Values), which Play starts through the iTween stand-in. Its values come from the scene
// that holds it; GetEvent finds one by name and fails, as the plug-in does, where there is none.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public enum TweenType
	{
		MoveTo,
		MoveAdd,
		ScaleTo,
	}

	public string tweenName = string.Empty;

	public TweenType type = TweenType.MoveTo;

	private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

	public Dictionary<string, object> Values
	{
		get { return m_Values; }
	}

	public static iTweenEvent GetEvent(GameObject obj, string tweenName)
	{
		iTweenEvent[] events = obj.GetComponents<iTweenEvent>();
		for (int i = 0; i < events.Length; i++)
		{
			if (events[i].tweenName == tweenName)
			{
				return events[i];
			}
		}
		throw new ArgumentException("No tween named " + tweenName + " on " + obj.name);
	}

	public void Play()
	{
		Hashtable args = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (KeyValuePair<string, object> pair in m_Values)
		{
			args[pair.Key] = pair.Value;
		}

		switch (type)
		{
			case TweenType.MoveTo:
				iTween.MoveTo(gameObject, args);
				break;
			case TweenType.MoveAdd:
				iTween.MoveAdd(gameObject, args);
				break;
			case TweenType.ScaleTo:
				iTween.ScaleTo(gameObject, args);
				break;
		}
	}
}
