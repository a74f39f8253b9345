using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animation events of a screen effect (the box opening, the enchant): the clips switch the
/// effect's parts on as they play (SetActiveTrue), and SetActiveFalse switches every part they
/// turned on off again when the screen closes or starts over.
/// </summary>
public class DirectEvent : MonoBehaviour
{
	private List<GameObject> activeList = new List<GameObject>();

	/// <summary>
	/// Animation event: switches a part on.
	/// </summary>
	public void SetActiveTrue(GameObject target)
	{
		if (target == null)
		{
			return;
		}

		target.SetActive(true);
		if (!activeList.Contains(target))
		{
			activeList.Add(target);
		}
	}

	/// <summary>
	/// Switches off every part the events turned on.
	/// </summary>
	public void SetActiveFalse()
	{
		foreach (GameObject go in activeList)
		{
			if (go != null)
			{
				go.SetActive(false);
			}
		}
		activeList.Clear();
	}
}
