using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One step of an iTweenManager's movement list (set in the scene): the iTween move or scale of
/// Target to Value over time seconds, Delay seconds after the step before it. An element with a
/// name starts a chain that PlayWithMovementName finds. The last step of a chain reports its end
/// to the object given to StartElement ("onFinish_iTween").
/// </summary>
[Serializable]
public class MovementElements
{
	public enum E_TweenType
	{
		MoveTo,
		MoveAdd,
		ScaleTo,
	}

	public string MovementName;

	public GameObject Target;

	public E_TweenType TweenType = E_TweenType.MoveTo;

	public Vector3 Value;

	public bool IsLocal;

	public iTween.EaseType EaseType = iTween.EaseType.linear;

	public float time = 1f;

	public float Delay;

	public void StartElement(GameObject onCompleteTarget)
	{
		if (Target == null)
		{
			return;
		}

		string key = TweenType == E_TweenType.MoveAdd ? "amount" : (TweenType == E_TweenType.ScaleTo ? "scale" : "position");
		Hashtable args = iTween.Hash(key, Value, "time", time, "easetype", EaseType, "islocal", IsLocal, "name", MovementName);
		if (onCompleteTarget != null)
		{
			args["oncomplete"] = "onFinish_iTween";
			args["oncompletetarget"] = onCompleteTarget;
		}

		switch (TweenType)
		{
			case E_TweenType.MoveTo:
				iTween.MoveTo(Target, args);
				break;
			case E_TweenType.MoveAdd:
				iTween.MoveAdd(Target, args);
				break;
			case E_TweenType.ScaleTo:
				iTween.ScaleTo(Target, args);
				break;
		}
	}

	public void StopElement()
	{
		if (Target != null)
		{
			iTween.Stop(Target);
		}
	}
}
