/*
 * Keeps a single sound manager alive by destroying the root of any later copy, and plays music,
 * voice lines and sound effects through AudioSources it adds to its own GameObject. Clips are
 * loaded by name under a path prefix, and effect and voice clips are cached in dictionaries. Awake
 * creates the music and voice sources, then pushes the saved option volumes through the BGMVolume
 * and EffectVolume setters, which mute at zero and unmute otherwise. Unmuting music replays the
 * last requested track, while muting effects empties the effect and voice caches so later plays
 * reload their clips. Static methods play music and effects on the main camera without an
 * instance.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager :MonoBehaviour 
{
	/// <summary>
	/// Set by the first Awake and cleared on quit; when it is null, the Instance getter falls back
	/// to a scene search.
	/// </summary>
	private static SoundManager instance;
	
	private AudioSource bgmAudioSource;
	private AudioSource voiceAudioSource;

	private bool isMuteBGM = false;
	private bool isMuteEffect = false;

	/// <summary>
	/// Used only by the static native play methods. Each source is created on first use on the
	/// object tagged MainCamera and reused after that.
	/// </summary>
	private static AudioSource bgmSource = null;
	private static AudioSource effectSource = null;
	/// <summary>
	/// Returns the cached instance, or searches the scene when nothing is cached; if no
	/// SoundManager exists, it returns null.
	/// </summary>
	public static SoundManager Instance
    {
        get
        {
            if(instance == null)
            {
            	instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				if(instance == null)
				{
			
				}
            }
            return instance;
        }
    }
	
	void OnApplicationQuit()
	{
		instance = null;
	}
	
	public float BGMVolume 
	{
		get
		{
			return bgmAudioSource.volume;
		}
		set
		{
			// Volumes are clamped to 0..1 first, so 1.4 becomes 1, and -0.2 becomes 0, which then
			// calls MuteBGM(true).
			value = Mathf.Clamp01(value);
			bgmAudioSource.volume = value;
			// Zero mutes, which stops the music and clears its clip. A positive value unmutes only
			// when currently muted, and unmuting replays the last requested track.
			if(value == 0)
			{
				MuteBGM(true);
			}
			else
			{
				if(isMuteBGM == true)
				{
					MuteBGM(false);
				}
			}
		}
	}
	public float EffectVolume 
	{
		get
		{
            // The voice source carries the effect volume because delayed one-shot effects also
            // play through it.
            return voiceAudioSource.volume;			
		}
		set
		{
			value = Mathf.Clamp01(value);
            voiceAudioSource.volume = value;
			// Destroyed loop sources compare equal to null in Unity. They are collected and
			// removed after each inner loop, because a list cannot be changed while it is being
			// enumerated.
			var nullList = new List<AudioSource>();
			foreach(var itr in effectSoundLoopSourceDic)
			{
				foreach(var itr2 in itr.Value)
				{
					if(itr2 != null)
						itr2.volume = value;
					else
						nullList.Add (itr2);
				}
				foreach(var itr3 in nullList)
				{
					itr.Value.Remove(itr3);
				}
				nullList.Clear ();
			}
			
			// Managed per-object effects also receive the new volume.
			foreach(var manangeSound in manageSoundDic)
			{
				manangeSound.Value.Volume = value;
			}
			
			// As with music, zero mutes effects, which destroys all loop sources and managed
			// components and clears the effect and voice caches.
			if(value == 0)
			{
				MuteEffect(true);
			}
			else
			{
				if(isMuteEffect == true)
				{
					MuteEffect(false);
				}
			}
		}
	}
	#region protected metods
	/// <summary>
	/// Serializable inspector data that maps a monster name, matched exactly or partially with an
	/// excluded name, to lists of sound paths for each sound type.
	/// </summary>
	[Serializable]
	public class MonsterSoundData
	{
		[Tooltip("몬스터 이름", "몬스터 이름입니다.")]
		public string MonsterName;

		[Tooltip("정확히 일치", "정확히 일치하면 true, 부분일치하면 false입니다.")]
		public bool isMatch = false;

		[Tooltip("제외시킬 이름", "몬스터에 포함되서는 안되는 이름")]
		public string CutName;
		public List<EffectType> EffectTypeList;

		[Serializable]
		public class EffectType
		{
			[Tooltip("사운드 타입", "사운드 타입입니다.", typeof(E_SoundType))]
			public E_SoundType SoundType;
			
			public List<string> SoundPathList;
			
			public enum E_SoundType
			{
				NONE,		//  = 몬스터 고유 이팩트
				Atk,		//  = 평타
				Dmg,		//	= 피격시
				Die,		//  = 사망시
				Down,		//  = 몬스터 다운
				AtkReady,	//  = 공격 물흐림 (준비동작)
			}
		}
	}
    #endregion

    #region Unity metods

	/// <summary>
	/// Filled in the inspector; nothing in this class reads it.
	/// </summary>
	public List<MonsterSoundData> MonsterSoundDataList = new List<MonsterSoundData>();
    
    void Awake()
    {
		// The first instance wins. A later copy destroys its whole root object and returns before
		// adding sources, so only one set of AudioSources is created.
		if(instance == null)
		{
			instance = this;
		}
		else if(instance != this)
		{
			Destroy(transform.root.gameObject);
			return;
		}
		
        // Music loops; the voice source does not loop.
        bgmAudioSource = gameObject.AddComponent<AudioSource>();
        bgmAudioSource.playOnAwake = false;
        bgmAudioSource.loop = true;

        voiceAudioSource = gameObject.AddComponent<AudioSource>();
        voiceAudioSource.playOnAwake = false;
        voiceAudioSource.loop = false;

        // Going through the properties applies the saved options and runs the mute logic, so a
        // saved volume of zero starts muted. The sources created above must already exist.
        BGMVolume = OptionManager.Instance.BGMVolume;
        EffectVolume = OptionManager.Instance.EffectVolume;
    }
    #endregion
    /// <summary>
    /// effectSoundDic caches effect clips by name and is also checked by addBGM.
    /// effectSoundLoopSourceDic holds one source per active loop of a name, in start order.
    /// voiceDic caches voice clips, and manageSoundDic maps objects to their ManagedEffectSound.
    /// </summary>
    private Dictionary<string, AudioClip> effectSoundDic = new Dictionary<string, AudioClip>();
	private Dictionary<string, List<AudioSource>> effectSoundLoopSourceDic = new Dictionary<string, List<AudioSource>>();
	private Dictionary<string,AudioClip> voiceDic = new Dictionary<string, AudioClip>();
	private Dictionary<GameObject, ManagedEffectSound> manageSoundDic = new Dictionary<GameObject, ManagedEffectSound>();
	/// <summary>
	/// The last requested track and its folder are remembered so MuteBGM(false) can replay it. They
	/// are stored even when the play call returns early because music is muted.
	/// </summary>
	private string playedBGMName = string.Empty;
	private bool playedBGMNative = false;
	/// <summary>
	/// Loads and caches the clip on first use, then replaces whatever the voice source is playing;
	/// a missing file logs an error.
	/// </summary>
	public void PlayVoice(string soundName)
	{
		if(isMuteEffect == true)
			return;
		
		bool isPlay = true;
		
		if(!voiceDic.ContainsKey(soundName))
		{
			isPlay = addVoice(soundName);
		}
		
		if(isPlay)
		{
			voiceAudioSource.clip = voiceDic[soundName];
			voiceAudioSource.Play();
		}
		else
		{
			Constants.LogError("파일이 존재하지 않습니다: ", soundName);
		}
	}
	
	/// <summary>
	/// Music is looked up again on every call unless an effect of the same name is cached, since
	/// addBGM never stores music in a dictionary.
	/// </summary>
	public void PlayBgm(string soundName)
	{
		playedBGMName = soundName;
		playedBGMNative = false;
		
		if(isMuteBGM == true)
			return;
		
		bool isPlay = true;
		
		isPlay = addBGM(soundName);
		
		if(isPlay )
		{
			bgmAudioSource.Play();
			Constants.Log(soundName);
		}
		else
		{
			Constants.LogError("파일이 존재하지 않습니다: ", soundName);
		}
	}

	public void PlayBgmNative(string soundName)
	{
		playedBGMName = soundName;
		playedBGMNative = true;

		if(isMuteBGM == true)
			return;

		bool isPlay = true;

		isPlay = addNativeBGM_(soundName);

		if(isPlay )
		{
			bgmAudioSource.Play();
		}
		else
		{
			Constants.LogError("파일이 존재하지 않습니다: ", soundName);
		}
	}

	/// <summary>
	/// The clip plays after delayTime seconds through the voice source's PlayOneShot, so it
	/// overlaps voice lines and uses the effect volume.
	/// </summary>
	public void PlayEffect(string soundName,float delayTime = 0) 
	{
		if(isMuteEffect == true)
			return;
		
		bool isPlay = true;
		
		if(!effectSoundDic.ContainsKey(soundName))
		{
			isPlay = addEffect(soundName);
		}
		
		if(isPlay)
		{
			StartCoroutine(playDealyEffect(delayTime,effectSoundDic[soundName]));
		}
		else
		{
			Constants.LogError("파일이 존재하지 않습니다: ", soundName);
		}
	}
	
	/// <summary>
	/// Each call adds a new looping source, so two calls with one name give two overlapping loops.
	/// The source just added is last in the list and is the one started.
	/// </summary>
	public void PlayEffectLoop(string soundName) 
	{
		if(isMuteEffect == true)
			return;
		
		bool isPlay = true;
		
		if(!effectSoundDic.ContainsKey(soundName))
		{
			isPlay = addEffect(soundName);
		}
		
		if(isPlay)
		{
			addEffectLoop(soundName);
			effectSoundLoopSourceDic[soundName][effectSoundLoopSourceDic[soundName].Count-1].Play();
		}
		else
		{
			Constants.LogError("파일이 존재하지 않습니다: ", soundName);
		}
	}
	
	/// <summary>
	/// Loops stop first in, first out: the oldest source for the name is stopped, destroyed and
	/// removed, and the entry is dropped once its list is empty. An unknown name does nothing.
	/// </summary>
	public void StopEffectLoop(string soundName) 
	{
		if(effectSoundLoopSourceDic.ContainsKey(soundName))
		{
			if(effectSoundLoopSourceDic[soundName].Count > 0)
			{
				effectSoundLoopSourceDic[soundName][0].Stop();
				Destroy(effectSoundLoopSourceDic[soundName][0]);
				effectSoundLoopSourceDic[soundName].RemoveAt(0);
			}
			if(effectSoundLoopSourceDic[soundName].Count == 0)
			{
				effectSoundLoopSourceDic.Remove(soundName);
			}
		}
	}

	public void StopBgm()
	{
		bgmAudioSource.Stop();
	}

	

	/// <summary>
	/// Resuming calls Play on whatever clip is assigned, and muting sets that clip to null.
	/// </summary>
	public void PauseBGM(bool isPause)
	{
		if(isPause == true)
			bgmAudioSource.Pause();
		else
			bgmAudioSource.Play();
	}
	
	/// <summary>
	/// Unmuting replays playedBGMName through the same path that last requested it, native or
	/// bundle.
	/// </summary>
	public void MuteBGM(bool isMute)
	{
		isMuteBGM = isMute;
		
		if(isMuteBGM == true)
		{
			muteBGM();
		}
		else
		{
			if(playedBGMNative)
				PlayBgmNative(playedBGMName);
			else
				PlayBgm(playedBGMName);
		}
	}
	
	/// <summary>
	/// Unmuting only clears the flag: loop sources and managed sounds destroyed while muting are
	/// not recreated, and clips reload on their next play.
	/// </summary>
	public void MuteEffect(bool isMute)
	{
		isMuteEffect = isMute;
		
		if(isMuteEffect == true)
		{
			resetEffectSound();
			resetVoiceSound();
		}
	}  
	
	
	/// <summary>
	/// 오브젝트의 이펙트 음 관리. 오브젝트에 사운드 리지드바디를 붙여서 관리하는 방식.
	///  예) SoundManager.Instance.AddManagedEffect( this.transform.root.gameObject, "Effect/Fairy_Atk_01");
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="soundName">Sound name.</param>
	public void AddManagedEffect(GameObject go, string soundName)
	{
		// If the clip cannot be loaded, clip stays null and is still passed to AddSound. An
		// existing component on the object is reused, and the current EffectVolume is handed over.
		if(go == null || string.IsNullOrEmpty(soundName))
			return;
		
		AudioClip clip = null;
		if(!effectSoundDic.ContainsKey(soundName))
		{
			if(addEffect(soundName))
				clip = effectSoundDic[soundName]; 
		}
		else
			clip = effectSoundDic[soundName];
		
		if(!manageSoundDic.ContainsKey(go))
		{
			ManagedEffectSound temp = go.GetComponent<ManagedEffectSound>();
			if(temp == null)
			{
				temp = go.AddComponent<ManagedEffectSound>();
			}
			manageSoundDic.Add(go, temp);
		}
		manageSoundDic[go].AddSound(soundName, clip, EffectVolume);
	}

	/// <summary>
	/// 오브젝트의 이펙트 음 관리. 오브젝트에 사운드 리지드바디를 붙여서 관리하는 방식.
	/// 오브젝트가 삭제될때 - 테스트용 함수
	/// </summary>
	/// <param name="go">대상 객체.</param>
	public void RemoveManagedEffect(GameObject go)
	{
		if(go == null)
			return;
		
		// Only the dictionary entry is removed; the ManagedEffectSound component stays on the
		// object.
		if(manageSoundDic.ContainsKey(go))
		{
			manageSoundDic.Remove(go);
		}
	}
	
	public void PlayManagedEffect(GameObject go, string soundName, bool loop = false)
	{
		if(go == null || string.IsNullOrEmpty(soundName))
			return;
		
		// Registration happens before the mute check, so a muted call still loads and attaches the
		// sound and skips only playback.
		if(!manageSoundDic.ContainsKey(go))
		{
			AddManagedEffect ( go, soundName);
		}
		
		if(isMuteEffect)
			return;
		
		manageSoundDic[go].Play(soundName, loop); 
	} 
	
	public void StopManagedEffect(GameObject go, string soundName)
	{
		if(go == null || string.IsNullOrEmpty(soundName))
			return;
		
		// Objects that were never registered are ignored.
		if(manageSoundDic.ContainsKey(go))
		{
			manageSoundDic[go].Stop(soundName);
		}
		
		
	}
	
	public void StopAllManagedEffect(GameObject go)
	{
		if(go == null)
			return;
		
		if(manageSoundDic.ContainsKey(go))
		{
			manageSoundDic[go].StopAll();
		}
		
		
	}
	
	#region private methods
	private void muteBGM()
	{
		StopBgm();
		bgmAudioSource.clip = null;
	}
	
	/// <summary>
	/// Only successful loads are cached, so a missing name is searched for again on each call.
	/// Callers check ContainsKey first, because Add throws on a duplicate key.
	/// </summary>
	private bool addEffect(string soundName) {
		AudioClip value = BundlePatchManager.Instance.ResourcesLoad<AudioClip>("Public/Sound/" + soundName);
		if(value != null)
		{
	        effectSoundDic.Add(soundName, value);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Precondition: the clip is already in effectSoundDic. Each new source is added to this
	/// manager's GameObject.
	/// </summary>
	private void addEffectLoop(string soundName) { 
		if(!effectSoundLoopSourceDic.ContainsKey(soundName))
		{
			effectSoundLoopSourceDic.Add(soundName, new List<AudioSource>());
		}
		
		
		AudioSource effectLoopAudioSource = gameObject.AddComponent<AudioSource>();

        effectLoopAudioSource.loop = true;
        effectLoopAudioSource.playOnAwake = false;

        effectLoopAudioSource.clip = effectSoundDic[soundName];
		
		effectSoundLoopSourceDic[soundName].Add(effectLoopAudioSource);
	}
	
	private bool addBGM(string soundName)
	{
		AudioClip value;
		// An effect clip with the same name is reused if cached; otherwise the clip is loaded
		// without being stored.
		if(effectSoundDic.ContainsKey(soundName))
		{
			value = effectSoundDic[soundName];
		}
		else
		{
			value = BundlePatchManager.Instance.ResourcesLoad<AudioClip>("Public/Sound/" + soundName);
		}
		if(value != null)
		{
			bgmAudioSource.clip = value;
			return true;
		}
		return false;
	}

	private bool addNativeBGM_(string soundName)
	{
		AudioClip value = addNativeBGM(soundName);
		if(value != null)
		{
			bgmAudioSource.clip = value;
			return true;
		}
		
		return false;
	}
	
	private bool addVoice(string soundName)
	{
		AudioClip value = BundlePatchManager.Instance.ResourcesLoad<AudioClip>("Public/Sound/Voice/" + soundName);
		if(value != null)
		{
			voiceDic.Add(soundName, value);
			// Sets the clip here as well, although PlayVoice assigns it again right after.
			voiceAudioSource.clip = value;
			return true;
		}
		
		return false;
	}
	
	private void resetEffectSound()
	{
		// Destroys every loop source and every ManagedEffectSound component, then empties all
		// three effect dictionaries.
		foreach(var itr in effectSoundLoopSourceDic)
		{
			foreach(var itr2 in itr.Value)
			{
				if(itr2 != null)
					Destroy(itr2);
			}
		}

		foreach(var managedSound in manageSoundDic)
		{
			Destroy(managedSound.Value);
		}
		
		manageSoundDic.Clear();
		effectSoundLoopSourceDic.Clear();
		effectSoundDic.Clear();
	}
	
	private void resetVoiceSound()
	{
		voiceAudioSource.Stop();
		voiceAudioSource.clip = null;
		voiceDic.Clear();
	}
	#endregion
	/// <summary>
	/// After each scene load, town scenes drop the cached effect and voice data. The scene name
	/// then picks the music, and names not listed keep whatever music is playing.
	/// </summary>
	private void OnLevelWasLoaded(int level)
    {
        if (LoadingManager.LevelIsTown)
        {
            resetEffectSound();
            resetVoiceSound();
        }

        //Bundle BGM
        switch (LoadingManager.loadedLevelName)
        {
            case "Town_Destroyed":
            case "Town":
                Instance.PlayBgm("BGM/BGM_Town_01");
                break;

            case "Char_Create":
                Instance.PlayBgm("BGM/BGM_Char_Create_01");
                break;

            case "LeagueStage01":
            case "LeagueStage02":
            case "LeagueStage03":
            case "LeagueStage04":
            case "LeagueStage05":
            case "LeagueStage06":
            case "LeagueStage07":
            case "LeagueStage08":
            case "LeagueStage09":
            case "LeagueStage10":
            case "PvPTag01":
                Instance.PlayBgm("BGM/BGM_League_01");
                break;

            case "Direction_Intro01":
                Instance.PlayBgm("BGM/BGM_Intro_01");
                break;

            case "Direction_Intro02":
                Instance.PlayBgm("BGM/BGM_Intro_02");
                break;

            case "Direction_Intro03":
                Instance.PlayBgm("BGM/BGM_Ch10_01");
                break;

            case "Direction_Intro04":
                Instance.PlayBgm("BGM/BGM_Intro_04");
                break;

            case "Direction_Intro05":
                Instance.PlayEffect("Effect/Direction/Intro/Bell_mix");
                Instance.PlayBgm("BGM/BGM_Intro_01");
                break;

			case "Level_Test(WorldBoss)":
				instance.PlayBgm("BGMChapter/WorldBoss_01/BGM_WorldBoss_01");
				break;
        }
    }

    IEnumerator playDealyEffect(float time, AudioClip clip)
	{
		// A delay of zero still waits one frame before playing.
		yield return new WaitForSeconds(time);
		
		voiceAudioSource.PlayOneShot(clip);
	}

	/// <summary>
	/// Works without a SoundManager instance. The volume is read from PlayerPrefs, defaulting to 1.
	/// </summary>
	public static void PlayBgmNativeS(string soundName)
	{
		if(bgmSource == null)
		{
			bgmSource = GameObject.FindWithTag("MainCamera").AddComponent<AudioSource>();
			
		}
		AudioClip value = addNativeBGM(soundName);
		if(value != null)
		{
			bgmSource.volume = PlayerPrefs.GetFloat("BGMVolume",1);
			bgmSource.clip = value;
			bgmSource.Play();
		}
	}

	public static void PlayEffectNativeS(string soundName)
	{
		if(effectSource == null)
		{
			effectSource = GameObject.FindWithTag("MainCamera").AddComponent<AudioSource>();
		}
		AudioClip value = addNativeEffect(soundName);
		if(value != null)
		{
			effectSource.volume = PlayerPrefs.GetFloat("EffectVolume",1);
			// PlayOneShot lets repeated effects overlap on the shared source.
			effectSource.PlayOneShot(value);
		}
	}
	/// <summary>
	/// Both static loaders read from the Inside/Sound folders through Resources.Load and return
	/// null when nothing is found.
	/// </summary>
	private static AudioClip addNativeEffect(string soundName)
	{
		AudioClip value = Resources.Load("Inside/Sound/Effect/" + soundName, typeof(AudioClip)) as AudioClip;
		if(value != null)
		{
			return value;
		}
		return null;
	}
	
	private static AudioClip addNativeBGM(string soundName)
	{
		AudioClip value = Resources.Load("Inside/Sound/BGM/" + soundName, typeof(AudioClip)) as AudioClip;;
		if(value != null)
		{
			return value;
		}
		return null;
	}
}
