/*
 * Static front for SoundController that maps SoundEffect and BackGroundMusic ids to resource paths
 * and per-sound volumes. Callers first queue ids with SetSE and SetBGM, then call Load. Load puts
 * each queued clip into the controller slot numbered by its enum value, and play, fade, pause and
 * mute calls then address the same slots. Mute choices are written to DataController and saved,
 * and the first Initialize call reads them back.
 */
using System.Collections.Generic;
using UnityEngine;
using Garvevik;

public class TasteSound
{
	/// <summary>
	/// A negative volume, as set by the one-argument constructor, means no per-sound volume. BGM
	/// then uses defaultBGMVolume, and SE is played without a volume argument.
	/// </summary>
	public class SoundSetting
	{
		public string path;
		public float volume;

		public SoundSetting(string path)
		{
			this.path = path;
			this.volume = -1.0f;
		}

		public SoundSetting(string path, float volume)
		{
			this.path = path;
			this.volume = volume;
		}
	};

	public static readonly float defaultBGMVolume = 0.4f;
	static readonly string seDir = "Sounds/SE/";
	static readonly string bgmDir = "Sounds/BGM/";


	/// <summary>
	/// Every SoundEffect passed to Load or PlaySE must have an entry here, or the dictionary
	/// indexer throws KeyNotFoundException.
	/// </summary>
	static Dictionary<SoundEffect, SoundSetting> sePath = new Dictionary<SoundEffect, SoundSetting>
	{
		{ SoundEffect.Flap,				new SoundSetting("se00_flap", 0.9f) },
		{ SoundEffect.TapOk,			new SoundSetting("se01_tap_ok") },
		{ SoundEffect.TapNo,			new SoundSetting("se02_tap_no") },
		{ SoundEffect.Chewing,			new SoundSetting("se03_chewing_1") },
		{ SoundEffect.GetItem,			new SoundSetting("se04_get_item") },
		{ SoundEffect.Pause,			new SoundSetting("se05_pose") },
		{ SoundEffect.Acrobat,			new SoundSetting("se06_acrobat") },
		{ SoundEffect.Banzai,			new SoundSetting("se07_banzai", 0.8f) },
		{ SoundEffect.GetAchievement,	new SoundSetting("se08_get_achievement") },
		{ SoundEffect.TapOkBig,			new SoundSetting("se09_tap_ok_big") },
		{ SoundEffect.HitObject,		new SoundSetting("se10_hit_object") },
		{ SoundEffect.ChewingSoft,		new SoundSetting("se12_chewing_soft") },
		{ SoundEffect.Landing,			new SoundSetting("se14_landing") },
		{ SoundEffect.Rolling,			new SoundSetting("se15_rolling") },
		{ SoundEffect.ChewingChoco1,	new SoundSetting("se16_chewing_choco_1") },
		{ SoundEffect.ChewingChoco2,	new SoundSetting("se16_chewing_choco_2") },
		{ SoundEffect.ChewingChoco3,	new SoundSetting("se16_chewing_choco_3") },
		{ SoundEffect.Rising,			new SoundSetting("se17_rising") },
		{ SoundEffect.GoalCracker,		new SoundSetting("se18_goal_cracker") },
		{ SoundEffect.ResultWindow,		new SoundSetting("se19_result_window") },
		{ SoundEffect.ChewingCandy,		new SoundSetting("se20_chewing_candy") },
		{ SoundEffect.ChewingJelly,		new SoundSetting("se23_chewing_jelly") },
	};

	static Dictionary<BackGroundMusic, SoundSetting> bgmPath = new Dictionary<BackGroundMusic, SoundSetting>
	{
		{ BackGroundMusic.MainTheme,	new SoundSetting("bgm00_maintheme", 0.3f) },
		{ BackGroundMusic.Playing,		new SoundSetting("bgm01_playing") },
		{ BackGroundMusic.Ending,		new SoundSetting("bgm02_ending", 0.75f) },
		{ BackGroundMusic.GameOver,		new SoundSetting("jin00_gameover", 0.4f) },
		{ BackGroundMusic.Goal,			new SoundSetting("jin01_goal", 0.45f) },
	};

	/// <summary>
	/// Ids queued by SetSE and SetBGM. Load consumes and clears them, so a later Load only loads
	/// ids queued since then.
	/// </summary>
	static List<SoundEffect> nextSE = new List<SoundEffect>();
	static List<BackGroundMusic> nextBGM = new List<BackGroundMusic>();

	static bool isInitialized = false;

	/// <summary>
	/// Volume last given to PlayBGM or FadeInBGM. MuteBGM restores it on unmute, so volume set
	/// through ChangeBGMVolume is not restored.
	/// </summary>
	static float currentBGMVolume = defaultBGMVolume;
	/// <summary>
	/// Slot index saved by PauseBGM for ResumeBGM. -1 means nothing has been paused yet.
	/// </summary>
	static int BGMIndexInPlaying = -1;

	public static void Initialize(){

		// Guarded so repeated calls from SetSE, SetBGM and Load do not reset the controller or the
		// queues.
		if( !isInitialized){
			isInitialized = true;
			// Slot counts come from each enum's MAX_COUNT member.
			SingletonMonoBehaviour<SoundController>.Instance.Init( ( int)SoundEffect.MAX_COUNT, ( int)BackGroundMusic.MAX_COUNT);
			SingletonMonoBehaviour<SoundController>.Instance.volume.IsBGMOn = DataController.GetBGMStatus();
			SingletonMonoBehaviour<SoundController>.Instance.volume.BGM = defaultBGMVolume;
			SingletonMonoBehaviour<SoundController>.Instance.volume.IsSEOn = DataController.GetSEStatus();
			SingletonMonoBehaviour<SoundController>.Instance.volume.SE = 1;
			nextSE.Clear();
			nextBGM.Clear();
		}
	}

	public static void SetSE(params SoundEffect[] soundEffects){
		Initialize();
		nextSE.AddRange( soundEffects);
	}

	public static void SetBGM( params BackGroundMusic[] backGroundMusics){
		Initialize();
		nextBGM.AddRange( backGroundMusics);
	}

	public static void Load(){
		Initialize();
		foreach( SoundEffect se in nextSE){
			// Paths are directory plus file name, e.g. Sounds/SE/se01_tap_ok for TapOk.
			SoundController.LoadSE( ( int)se, seDir + sePath[ se].path);
		}

		foreach( BackGroundMusic bgm in nextBGM){
			SoundController.LoadBGM( ( int)bgm, bgmDir + bgmPath[ bgm].path);
		}

		nextSE.Clear();
		nextBGM.Clear();
	}

	static float GetBGMVolume( BackGroundMusic bgm){
		float vol = defaultBGMVolume;
		// e.g. MainTheme plays at 0.3, while Playing has no volume of its own and gets 0.4.
		if( bgmPath[ bgm].volume >= 0){
			vol = bgmPath[ bgm].volume;
		}
		return vol;
	}

	public static void PlayBGM( BackGroundMusic bgm, bool loop=true){
		PlayBGM( bgm, GetBGMVolume( bgm), loop);
	}
	
	public static void PlayBGM( BackGroundMusic bgm, float vol, bool loop=true){
		
		currentBGMVolume = vol;
		SingletonMonoBehaviour<SoundController>.Instance.volume.BGM = vol;
		SingletonMonoBehaviour<SoundController>.Instance.PlayBGM( ( int)bgm, loop);
	}

	public static void PauseBGM()
	{
		// 再生中じゃないと固まる
		if (SingletonMonoBehaviour<SoundController>.Instance.BGMIndexInPlaying >= 0)
		{
			// Stores the controller's playing index so ResumeBGM can later resume that same slot.
			BGMIndexInPlaying = SingletonMonoBehaviour<SoundController>.Instance.BGMIndexInPlaying;
			SingletonMonoBehaviour<SoundController>.Instance.PauseBGM(BGMIndexInPlaying);
		}
	}

	public static void ResumeBGM()
	{
		if (BGMIndexInPlaying >= 0)
		{
			SingletonMonoBehaviour<SoundController>.Instance.ResumeBGM(BGMIndexInPlaying);
		}
	}

	public static void FadeInBGM( BackGroundMusic bgm, float fadeTime){
		FadeInBGM( bgm, fadeTime, GetBGMVolume( bgm));
	}
	
	/// <summary>
	/// Fade-in always loops. The volume is set before playback starts.
	/// </summary>
	public static void FadeInBGM( BackGroundMusic bgm, float fadeTime, float vol){
		
		currentBGMVolume = vol;
		SingletonMonoBehaviour<SoundController>.Instance.volume.BGM = vol;
		SingletonMonoBehaviour<SoundController>.Instance.PlayBGM( ( int)bgm, true, fadeTime);
	}

	public static void StopBGM(){
		SingletonMonoBehaviour<SoundController>.Instance.StopBGM();
	}
	
	public static void FadeOutBGM( float fadeTime){
		SingletonMonoBehaviour<SoundController>.Instance.StopBGM( fadeTime);
	}

	public static void ChangeBGMVolume( BackGroundMusic bgm, float vol){
		SingletonMonoBehaviour<SoundController>.Instance.ChangeBGMVolume( ( int)bgm, vol);
	}

	public static void ResetBGMVolume( BackGroundMusic bgm){
		SingletonMonoBehaviour<SoundController>.Instance.ChangeBGMVolume( ( int)bgm, GetBGMVolume( bgm));
	}
	
	public static void MuteBGM(bool mute){
		
		// The saved flag means BGM on, the inverse of mute.
		DataController.SetBGMStatus( !mute);
		SaveDataManager.Save();
		
		if( mute){
			SingletonMonoBehaviour<SoundController>.Instance.volume.IsBGMOn = true;
			SingletonMonoBehaviour<SoundController>.Instance.TurnBGMOnOff();
		} else {
			SingletonMonoBehaviour<SoundController>.Instance.volume.BGM = currentBGMVolume;
			SingletonMonoBehaviour<SoundController>.Instance.volume.IsBGMOn = false;
			SingletonMonoBehaviour<SoundController>.Instance.TurnBGMOnOff();
		}
	}

	public static bool IsMutedBGM(){
		// Muted state is read from the controller's flag, not from save data.
		return !SingletonMonoBehaviour<SoundController>.Instance.volume.IsBGMOn;
	}
	
	public static void MuteSE(bool mute){
		
		// Saves SE on as the inverse of mute before updating the controller.
		DataController.SetSEStatus( !mute);
		SaveDataManager.Save();
		
		SingletonMonoBehaviour<SoundController>.Instance.volume.IsSEOn = mute;
		SingletonMonoBehaviour<SoundController>.Instance.TurnSEOnOff();
	}

	public static bool IsMutedSE(){
		return !SingletonMonoBehaviour<SoundController>.Instance.volume.IsSEOn;
	}

	public static void PlaySE( SoundEffect se){

		// Uses the table volume when one is set, e.g. Flap at 0.9. Otherwise it calls the
		// controller's PlaySE without a volume.
		if( sePath[ se].volume >= 0){
			PlaySE( se, sePath[ se].volume);
		} else {
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE( ( int)se);
		}
	}

	public static void PlaySE( SoundEffect se, float vol){
		SingletonMonoBehaviour<SoundController>.Instance.PlaySE( ( int)se, vol);
	}

	/// <summary>
	/// AudioClip overloads bypass both the table and the loaded slots.
	/// </summary>
	public static void PlaySE( AudioClip se){
		SingletonMonoBehaviour<SoundController>.Instance.PlaySE( se);
	}
	
	public static void PlaySE( AudioClip se, float vol){
		SingletonMonoBehaviour<SoundController>.Instance.PlaySE( se, vol);
	}
	
	public static void StopSE(){
		SingletonMonoBehaviour<SoundController>.Instance.StopSE();
	}
}
