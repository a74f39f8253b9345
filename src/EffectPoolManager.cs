using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the short effects that battle shows many times: hit and death effects, the damage and
/// critical number fonts, the pet skill flash. An effect is made once from its prefab
/// (CharacterManager.GetEffects) and kept under this manager; each ShowEffect takes an idle copy
/// (or makes one), places it, sets its number text and plays it. When its animation (or particle
/// system) ends, its AnimationEndAutoDestroy switches it off and hands it back (SetIdle).
/// </summary>
public class EffectPoolManager : Singleton<EffectPoolManager>
{
	/// <summary>
	/// One pooled copy of an effect.
	/// </summary>
	public class EffectObject
	{
		public string Name;
		public GameObject EffectGO;
		public Transform EffectTF;
		public tk2dTextMesh[] TextMeshes;
		public AnimationEndAutoDestroy AutoDestroy;
		public bool IsIdle = true;
	}

	private Dictionary<string, List<EffectObject>> poolDic = new Dictionary<string, List<EffectObject>>();

	private Transform myTransform;

	void Awake()
	{
		myTransform = transform;
	}

	/// <summary>
	/// Shows the effect at a point.
	/// </summary>
	public void ShowEffect(string effectName, Vector3 position)
	{
		show(effectName, position, null, null);
	}

	/// <summary>
	/// Shows the effect on a transform; it follows the transform while it plays.
	/// </summary>
	public void ShowEffect(string effectName, Transform target)
	{
		ShowEffect(effectName, target, null);
	}

	/// <summary>
	/// Shows the effect on a transform with its text meshes set to text (the damage fonts).
	/// </summary>
	public void ShowEffect(string effectName, Transform target, string text)
	{
		if (target == null)
		{
			return;
		}
		show(effectName, target.position, target, text);
	}

	/// <summary>
	/// The damage font of a hit that the server reported in a multiplayer dungeon (atkCID is the
	/// attacker); it is shown as ShowEffect shows it. Run as a coroutine by the caller.
	/// </summary>
	public IEnumerator ShowEffectMulti(string effectName, Transform target, string text, int atkCID)
	{
		ShowEffect(effectName, target, text);
		yield break;
	}

	/// <summary>
	/// Hands an effect back to the pool; it is switched off until it is shown again.
	/// </summary>
	public void SetIdle(EffectObject effect)
	{
		if (effect == null)
		{
			return;
		}

		effect.IsIdle = true;
		if (effect.EffectGO != null)
		{
			if (effect.AutoDestroy != null)
			{
				effect.AutoDestroy.TargetTF = null;
			}
			if (effect.EffectGO.activeSelf)
			{
				effect.EffectGO.SetActive(false);
			}
		}
	}

	private void show(string effectName, Vector3 position, Transform target, string text)
	{
		if (string.IsNullOrEmpty(effectName))
		{
			return;
		}

		EffectObject effect = getIdle(effectName);
		if (effect == null)
		{
			effect = create(effectName);
			if (effect == null)
			{
				return;
			}
		}

		effect.IsIdle = false;
		effect.EffectTF.position = position;
		effect.EffectTF.rotation = Quaternion.identity;

		if (text != null)
		{
			foreach (tk2dTextMesh textMesh in effect.TextMeshes)
			{
				textMesh.text = text;
				textMesh.ForceBuild();
			}
		}

		effect.AutoDestroy.TargetTF = target;

		// Switched off and on so that the copy starts over.
		effect.EffectGO.SetActive(false);
		effect.EffectGO.SetActive(true);

		Animation ani = effect.EffectGO.GetComponent<Animation>();
		if (ani != null)
		{
			ani.Stop();
			ani.Play();
		}
	}

	private EffectObject getIdle(string effectName)
	{
		List<EffectObject> list;
		if (!poolDic.TryGetValue(effectName, out list))
		{
			return null;
		}

		list.RemoveAll(delegate (EffectObject e) { return e.EffectGO == null; });
		foreach (EffectObject effect in list)
		{
			if (effect.IsIdle)
			{
				return effect;
			}
		}
		return null;
	}

	private EffectObject create(string effectName)
	{
		GameObject prefab = CharacterManager.Instance.GetEffects(effectName);
		if (prefab == null)
		{
			Constants.LogError("Effect not found: ", effectName);
			return null;
		}

		GameObject go = Instantiate(prefab) as GameObject;
		go.name = effectName;
		go.SetActive(false);

		EffectObject effect = new EffectObject();
		effect.Name = effectName;
		effect.EffectGO = go;
		effect.EffectTF = go.transform;
		effect.EffectTF.parent = myTransform;
		effect.TextMeshes = go.GetComponentsInChildren<tk2dTextMesh>(true);

		effect.AutoDestroy = go.GetComponent<AnimationEndAutoDestroy>();
		if (effect.AutoDestroy == null)
		{
			effect.AutoDestroy = go.AddComponent<AnimationEndAutoDestroy>();
		}
		effect.AutoDestroy.autoMode = AnimationEndAutoDestroy.AutoMode.DeActive;
		effect.AutoDestroy.efObj = effect;

		List<EffectObject> list;
		if (!poolDic.TryGetValue(effectName, out list))
		{
			list = new List<EffectObject>();
			poolDic.Add(effectName, list);
		}
		list.Add(effect);

		return effect;
	}
}
