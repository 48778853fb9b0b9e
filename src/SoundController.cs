/*
 * SoundVolume holds the master BGM and SE volumes plus on/off flags. SoundController is a
 * singleton that survives scene loads. Init allocates a fixed pool of SE sources and the clip
 * array, LoadBGM gives each background track its own looping AudioSource in a static dictionary
 * keyed by index, and PlaySE takes the first idle pooled source. A BGM fade only records a target,
 * a start volume and a start time. Update steps every track's fade linearly each frame, but only
 * while BGM is on.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class SoundVolume {
	public float BGM = 1.0f;
	public float SE = 1.0f;
	public bool Mute;
	
	bool isBGMOn;
	bool isSEOn;
	public bool IsBGMOn {
		get{ return isBGMOn; }
		set{ isBGMOn = value; }
	}
	public bool IsSEOn {
		get{ return isSEOn; }
		set{ isSEOn = value; }
	}
	
	public SoundVolume()
	{
		BGM = 1.0f;
		SE = 1.0f;
		Mute = false;
		isBGMOn = true;
		isSEOn = true;
	}
}

public class SoundController : SingletonMonoBehaviour<SoundController> {
	public enum BgmFade
	{
		Idle,
		Out,
		In,
		OutStop
	}
	
	public SoundVolume volume;
	
	private AudioSource[] SEsources;
	private static AudioClip[] SE;
	
	private int[] SeFadeFlag;
	private float[] SEFadeVol;

	class BGMInfo {
		public AudioSource BGMsource;
		public BgmFade BGMFadeFlag;
		public float BGMFadeVol;
		public float BGMFadeStartVol;
		public float BGMFadeTime;
		public float BGMFadeStartTime;
		public AudioClip BGM;
		public BGMInfo(AudioSource audioSource, BgmFade fadeFlag, float fadeVol, float fadeTime, float fadeStartTime, AudioClip bgm = null) {
			BGMsource = audioSource;
			BGMFadeFlag = fadeFlag;
			BGMFadeVol = fadeVol;
			BGMFadeStartVol = BGMsource.volume;
			BGMFadeTime = fadeTime;
			BGMFadeStartTime = fadeStartTime;
			BGM = bgm;
		}
	}
	
	private static int SE_MAX = 8;
	private static int BGM_MAX = 4;
	public int BGMIndexInPlaying = -1;
	private static Dictionary<int, BGMInfo> BGMInfoDict = new Dictionary<int, BGMInfo>();
	
	public void Awake()
	{
		// Any other instance destroys its whole object, so only the singleton survives scene
		// loads.
		if (this != SingletonMonoBehaviour<SoundController>.Instance) {
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
	}

	public void Init()
	{
		int SEMax = 8;
		int BGMMax = 2;
		Init(SEMax, BGMMax);
	}
	
	public void Init(int SEMax, int BGMMax)
	{
		// Zero or negative sizes log an error and leave the previous pools in place.
		if (SEMax <= 0 || BGMMax <= 0) {
			Debug.LogError("SoundManager Init Error.");
			return;
		}
		SE_MAX = SEMax;
		BGM_MAX = BGMMax;

		volume = new SoundVolume();
		
		SEsources = new AudioSource[SE_MAX];
		// The static clip array is replaced, so clips loaded with LoadSE before this call are
		// lost. LoadSE indexes must be below SEMax.
		SE = new AudioClip[SE_MAX];
		SeFadeFlag = new int[SE_MAX];
		SEFadeVol = new float[SE_MAX];
		
		for (int i = 0; i < SEsources.Length; i++) {
			SEsources[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	public void Update()
	{
		if (volume.IsBGMOn) {
			foreach (KeyValuePair<int, BGMInfo> entry in BGMInfoDict) {
				BGMInfo bgmInfo = entry.Value;
				switch (bgmInfo.BGMFadeFlag) {
				case BgmFade.Idle:
					break;
				case BgmFade.Out:
				case BgmFade.OutStop:
					{
						float elapsedTime = Time.time - bgmInfo.BGMFadeStartTime;
						if (elapsedTime < bgmInfo.BGMFadeTime) {
							// Linear from start to target: start 1.0, target 0.2, a 2 s fade and
							// 0.5 s elapsed give 0.8 * 0.75 + 0.2 = 0.8.
							bgmInfo.BGMsource.volume = (bgmInfo.BGMFadeStartVol - bgmInfo.BGMFadeVol) * (1 - (elapsedTime / bgmInfo.BGMFadeTime)) + bgmInfo.BGMFadeVol;
						} else {
							bgmInfo.BGMsource.volume = bgmInfo.BGMFadeVol;
							if (bgmInfo.BGMFadeFlag == BgmFade.OutStop) {
								bgmInfo.BGMsource.volume = 0;
								bgmInfo.BGMsource.Stop();
							}
							bgmInfo.BGMFadeFlag = BgmFade.Idle;
						}
					}
					break;
				case BgmFade.In:
					{
						float elapsedTime = Time.time - bgmInfo.BGMFadeStartTime;
						if (elapsedTime < bgmInfo.BGMFadeTime) {
							// The same line in the other direction: start 0, target 1, a 2 s fade
							// and 0.5 s elapsed give 0.25.
							bgmInfo.BGMsource.volume = (bgmInfo.BGMFadeVol - bgmInfo.BGMFadeStartVol) * (elapsedTime / bgmInfo.BGMFadeTime) + bgmInfo.BGMFadeStartVol;
						} else {
							bgmInfo.BGMsource.volume = bgmInfo.BGMFadeVol;
							bgmInfo.BGMFadeFlag = BgmFade.Idle;
						}
					}
					break;
				}
			}
		}
	}

	public static void LoadBGM(int index, string filename)
	{
		// An index that is already loaded is ignored, so a second clip never replaces the first.
		if (BGMInfoDict.ContainsKey(index)) {
			return;
		}
		AudioClip bgm = (AudioClip)Resources.Load(filename);
		LoadBGM(index, bgm);
	}
	
	public static void LoadBGM(int index, AudioClip bgm)
	{
		if (BGMInfoDict.ContainsKey(index)) {
			return;
		}
		AudioSource source = instance.gameObject.AddComponent<AudioSource>();
		source.loop = true;
		source.clip = bgm;

		BGMInfoDict.Add(index, new BGMInfo(source, BgmFade.Idle, 1.0f, 0, 0, bgm));
		
		// BGM_MAX only triggers this warning; extra tracks are still added.
		if (BGM_MAX > 0 && BGMInfoDict.Count > BGM_MAX) {
			Debug.LogWarning("SoundManager Loaded more than " + BGM_MAX + " BGMs(" + BGMInfoDict.Count + "). "
			                 + "If it is fine for you, please SetBGMChannelMax() to a larger number "
			                 + "or set to 0 which means unlimited, to disable this warning.");
		}
	}
	
	public void PlayBGM(int index, bool loop = true, float fadeTime = -1)
	{
		// Repeating the current index does nothing, so the track does not restart.
		if (BGMIndexInPlaying == index) {
			return;
		}
		StopBGM();
		// Make sure not to be Fading.
		foreach (KeyValuePair<int, BGMInfo> entry in BGMInfoDict) {
			entry.Value.BGMFadeFlag = BgmFade.Idle;
		}
		
		if (BGMInfoDict.ContainsKey(index)) {
			BGMInfo info = BGMInfoDict[index]; 
			if (volume.IsBGMOn) {
				info.BGMsource.volume = volume.BGM;
			} else {
				info.BGMsource.volume = 0;
			}
			info.BGMsource.loop = loop;
			// With a fade, the track starts silent and fades to the master volume. While BGM is
			// off, Update does not advance fades, so the track stays silent.
			if (fadeTime > 0) {
				info.BGMsource.volume = 0;
				FadeBGM(index, BgmFade.In, volume.BGM, fadeTime);
			}
			info.BGMsource.Play();
			BGMIndexInPlaying = index;
		} else {
			// All tracks were already stopped above, so an unknown index leaves no music playing.
			Debug.LogWarning("SoundManager.cs, PlayBGM(" + index + ", " + loop + ") failed. Index doesn't exist.");
		}
	}
	
	public void PauseBGM(int index)
	{
		if (BGMInfoDict.ContainsKey(index)) {
			BGMInfo info = BGMInfoDict[index]; 
			info.BGMsource.Pause();
			// Clearing the index lets a later PlayBGM of this track go through, which restarts it
			// from the beginning. ResumeBGM instead continues from the pause point.
			BGMIndexInPlaying = -1;
		} else {
			Debug.LogWarning("SoundManager.cs, PauseBGM(" + index + ") failed. Index doesn't exist.");
		}
	}
	
	public void ResumeBGM(int index)
	{
		if (BGMInfoDict.ContainsKey(index)) {
			BGMInfo info = BGMInfoDict[index]; 
			info.BGMsource.Play();
			BGMIndexInPlaying = index;
		} else {
			Debug.LogWarning("SoundManager.cs, ResumeBGM(" + index + ") failed. Index doesn't exist.");
		}
	}

	public void FadeBGM(int index, BgmFade flag, float vol, float time)
	{
		if (BGMInfoDict.ContainsKey(index)) {
			BGMInfo info = BGMInfoDict[index];
			info.BGMFadeFlag = flag;
			info.BGMFadeVol = vol;
			info.BGMFadeStartVol = info.BGMsource.volume;
			info.BGMFadeTime = time;
			info.BGMFadeStartTime = Time.time;
		}
	}

	public void FadeBGM(int index, BgmFade flag, float time)
	{
		// Fading in targets the master BGM volume; any other flag targets 0.
		FadeBGM(index, flag, flag == BgmFade.In ? volume.BGM : 0, time);
	}

	public void StopBGM(int index, float fadeTime = -1)
	{
		// Cleared whichever index is stopped, even if another track is the one playing.
		BGMIndexInPlaying = -1;
		if (BGMInfoDict.ContainsKey(index)) {
			BGMInfo info = BGMInfoDict[index]; 
			// A zero or negative fade time stops at once. Otherwise OutStop fades to 0, and Update
			// stops the source when the fade ends.
			if (fadeTime <= 0) {
				info.BGMsource.volume = 0;
				info.BGMsource.Stop();
			} else {
				FadeBGM(index, BgmFade.OutStop, fadeTime);
			}
		}
	}
	
	public void StopBGM(float fadeTime = -1)
	{
		foreach (int key in BGMInfoDict.Keys) {
			StopBGM(key, fadeTime);
		}
	}

	public void ChangeBGMVolume(int index, float vol) {
		if (BGMInfoDict.ContainsKey(index)) {
			BgmFade fade = BgmFade.In;
			// The flag only picks the formula in Update; both reach vol in 0.2 s. For example,
			// going from 0.8 to 0.5 uses Out.
			if (BGMInfoDict[index].BGMsource.volume > vol) {
				fade = BgmFade.Out;
			}
			FadeBGM(index, fade, vol, 0.2f);
		}
	}
	
	public static void LoadSE(int index, string filename)
	{
		SE[index] = (AudioClip)Resources.Load(filename);
	}
	
	public static void LoadSE(int index, AudioClip file)
	{
		SE[index] = file;
	}
	
	public int PlaySE(int index)
	{
		return PlaySE(SE[index], 1f);
	}
	
	public int PlaySE(int index, float vol)
	{
		return PlaySE(SE[index], vol);
	}
	
	public int PlaySE(AudioClip se)
	{
		return PlaySE(se, 1f);
	}
	
	public int PlaySE(AudioClip se, float vol)
	{
		// Returns the slot used, or -1 when SE is off or every pooled source is busy; in the
		// latter case the sound is dropped.
		if (!volume.IsSEOn) {
			return -1;
		}
		
		for (int i = 0; i < SEsources.Length; i++) {
			if (!SEsources[i].isPlaying) {
				SEsources[i].clip = se;
				// Effective volume is master times the argument, e.g. 0.8 * 0.5 = 0.4.
				SEsources[i].volume = volume.SE * vol;
				SEsources[i].Play();
				SeFadeFlag[i] = (int)BgmFade.Idle;
				SEFadeVol[i] = 0;
				return i;
			}
		}
		
		return -1;
	}
	
	public void StopSE()
	{
		foreach (AudioSource se in SEsources) {
			se.volume = 0;
			se.Stop();
		}
	}
	
	public void TurnBGMOnOff()
	{
		volume.IsBGMOn = ! volume.IsBGMOn;
		// Every loaded track is set, including stopped ones. A fade in progress stays frozen while
		// BGM is off.
		foreach (KeyValuePair<int, BGMInfo> entry in BGMInfoDict) {
			BGMInfo bgmInfo = entry.Value;
			if (volume.IsBGMOn) {
				bgmInfo.BGMsource.volume = volume.BGM;
			} else {
				bgmInfo.BGMsource.volume = 0;
			}
		}
	}
	
	public void TurnSEOnOff()
	{
		volume.IsSEOn = ! volume.IsSEOn;
		foreach (AudioSource se in SEsources) {
			if (volume.IsSEOn) {
				// Sources get the master volume alone, dropping any per-call factor given to
				// PlaySE.
				se.volume = volume.SE;
			} else {
				se.volume = 0;
			}
		}
	}

}
