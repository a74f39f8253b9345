using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effect sounds that SoundManager keeps on one object (a trap's hum, a bomb's fuse): one
/// AudioSource per sound name, added on the object the first time the sound is added, so the
/// sound can be played, looped and stopped by name.
/// </summary>
public class ManagedEffectSound : MonoBehaviour
{
	private Dictionary<string, AudioSource> sourceDic = new Dictionary<string, AudioSource>();

	private float volume = 1f;

	/// <summary>
	/// The volume of every sound of the object.
	/// </summary>
	public float Volume
	{
		get { return volume; }
		set
		{
			volume = value;
			foreach (AudioSource source in sourceDic.Values)
			{
				if (source != null)
				{
					source.volume = value;
				}
			}
		}
	}

	public void AddSound(string soundName, AudioClip clip, float volume)
	{
		if (string.IsNullOrEmpty(soundName))
		{
			return;
		}

		AudioSource source;
		if (!sourceDic.TryGetValue(soundName, out source) || source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			sourceDic[soundName] = source;
		}

		source.clip = clip;
		source.volume = volume;
		this.volume = volume;
	}

	public void Play(string soundName, bool loop)
	{
		AudioSource source;
		if (sourceDic.TryGetValue(soundName, out source) && source != null)
		{
			source.loop = loop;
			source.Play();
		}
	}

	public void Stop(string soundName)
	{
		AudioSource source;
		if (sourceDic.TryGetValue(soundName, out source) && source != null)
		{
			source.Stop();
		}
	}

	public void StopAll()
	{
		foreach (AudioSource source in sourceDic.Values)
		{
			if (source != null)
			{
				source.Stop();
			}
		}
	}

	void OnDestroy()
	{
		foreach (AudioSource source in sourceDic.Values)
		{
			if (source != null)
			{
				Destroy(source);
			}
		}
		sourceDic.Clear();
	}
}
