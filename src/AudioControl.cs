/*
 * Plays music, menu sounds, battle effects and speech through three AudioSources. It finds clips
 * by name prefix in two lists filled in the inspector, turning enum values into strings for the
 * match. GetClip also records the list index it found in pIndexLastUsed, and PlayEffect reads that
 * index to play each effect clip at most once per frame. Update clears that record and resets the
 * volumes every frame. LoadClips must run before the first Update, because it creates the lists
 * that Update and PlaySpeech use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AudioControl : MonoBehaviour
{
	#region Enumerations - Local
	/// <summary>
	/// Chooses the list GetClip searches: ListSFX maps to pClipsSFX, and any other value maps to
	/// pClipsMusic.
	/// </summary>
	private enum eClipLists {
		ListSFX = 0,
		ListMusic
	}
	#endregion Enumerations

	#region Enumerations - Public
	public enum eSoundTypes {
		BattleEffect,
		Menu
	}

	public enum eMusicTracks {
		Screen_TitleMenu,
		Screen_Tavern,
		Screen_Town,
		Screen_Inventory,
		Screen_Victory,
		Screen_Graveyard,
		Screen_Overland,
		Screen_Temple,
		Screen_Library,
		Screen_Party,
		Screen_Progress,

		/// <summary>
		/// Must remain the last value, because LoadClips uses it to end its loop over track names.
		/// </summary>
		COUNT
	}
	
	public enum eSoundsMenu
	{
		Buy,
		Click,
		DoorClose,
		DoorOpen,
		DragDropEnter,
		EngageBattle,
		Equip,
		LevelUp,
		QuestAccepted,
		QuestFinished,
		Sell,
		SpeakFemale,
		SpeakMale,
		SwitchToggle,
		TavernDrink,
		Trash,
		UnlockedPopup,

		COUNT
	}
	#endregion Enumerations

	#region Variables
	// Audio sources:
	public AudioSource v_Source_Music;
	public AudioSource v_Source_Sound_BattleEffect;
	public AudioSource v_Source_Sound_Menu;

	// List of audio clips - populated in editor from resources folder:
	public List<AudioClip>			pClipsSFX;
	public List<AudioClip>			pClipsMusic;
	
	// Local variables:
	private AudioClip				pCurrentMusic;
	/// <summary>
	/// Holds the indices in pClipsSFX that PlayEffect has already played this frame. Update empties
	/// it at the start of every frame.
	/// </summary>
	private List<int>				pIndicesPlayed;
	/// <summary>
	/// Set by every GetClip call: the matched list index, or -1 when nothing matched.
	/// </summary>
	private int						pIndexLastUsed;
	/// <summary>
	/// LoadClips fills this with the male clip first, then the female clip.
	/// </summary>
	private List<AudioClip>			pVoiceGender;
	private bool					iMusicStopped;
	private readonly float			cDefaultVolume = 0.7f;
	#endregion Variables
	
	/// <summary>
	/// Clones the prefab and runs LoadClips on it, so clips and lists are ready before Unity calls
	/// Update on the new object.
	/// </summary>
	public static AudioControl Instantiate(GameObject inPrefab) {
		GameObject lGameObject = (GameObject)UnityEngine.Object.Instantiate(inPrefab);
		AudioControl lScript = lGameObject.GetComponent<AudioControl>();
		lScript.LoadClips();
		return lScript;
	}
	
	public void LoadClips()
	{
		for (int i=0; i<(int)eMusicTracks.COUNT; i++) {
			GetClip(eClipLists.ListMusic, ((eMusicTracks)i).ToString(), false);
		}
		
		for (int i = 0; i < (int)eSoundsMenu.COUNT; i++) {
			GetClip(eClipLists.ListSFX, ((eSoundsMenu)i).ToString(), false);
		}
		
		// Walks eEffectSounds values 1 through 38 and skips value 0.
		for (int i = 1; i < 39; i++) {
			GetClip(eClipLists.ListSFX, ((EffectTypes.eEffectSounds)i).ToString(), false);
		}
		
		iMusicStopped = false;
		pIndicesPlayed = new List<int>();
		pVoiceGender = new List<AudioClip>();
		
		pVoiceGender.Add(GetClip(eClipLists.ListSFX, "SpeakMale", false));
		pVoiceGender.Add(GetClip(eClipLists.ListSFX, "SpeakFemale", false));
	}
	
	void Update()
	{
		// Music volume stays at 0 while MuteMusic's flag is set. PlayMusic clears that flag, which
		// restores the volume on the next frame.
		pIndicesPlayed.Clear();
		
		v_Source_Music.volume = (iMusicStopped) ? 0 : cDefaultVolume;
		
		v_Source_Sound_BattleEffect.volume = cDefaultVolume;
		
		v_Source_Sound_Menu.volume = cDefaultVolume;
	}

	public void PlayMusic(eMusicTracks inType)
	{
		AudioClip lAudioClip = GetClip(eClipLists.ListMusic, inType.ToString());
		if (lAudioClip != null) {
			PlayMusic(lAudioClip);
		}
	}
	
	public void PlayDungeonMusic()
	{
		string lAudioDungeon = "Dungeon_" + GameState.GetCurrentDungeon().Dungeon.ToString();
		if (GameState.IsBossMap()) {
			lAudioDungeon += "_Boss";
		}
		
		AudioClip lTrack = GetClip(eClipLists.ListMusic, lAudioDungeon, !GameState.IsBossMap());
		if (lTrack != null) {
			PlayMusic(lTrack);
		} else {
			PlayMusic(eMusicTracks.Screen_TitleMenu);
		}
	}

	private void PlayMusic(AudioClip inTrack)
	{
		if (GameDefaults.MusicEnabled) {
			v_Source_Music.Stop();
			v_Source_Music.clip = inTrack;
			v_Source_Music.Play();
			iMusicStopped = false;
		}

		// The track is kept even when music is disabled, so ResumeMusic can start it once music is
		// enabled again.
		pCurrentMusic = inTrack;
	}
	
	public void PlayEffect(EffectTypes.eEffectSounds inType, bool inLoop = false)
	{
		if(!GameDefaults.SoundEnabled) {
			return;
		}
		
		AudioClip lAudioClip = GetClip(eClipLists.ListSFX, inType.ToString());
		if (lAudioClip == null) {
			return;
		}
		
		// Depends on pIndexLastUsed from the GetClip call just above. A second request for the
		// same clip within one frame is dropped.
		if (pIndicesPlayed.Contains(pIndexLastUsed)) {
			return;
		}
		
		pIndicesPlayed.Add(pIndexLastUsed);
		
		v_Source_Sound_BattleEffect.loop = inLoop;
		if (inLoop)	{
			v_Source_Sound_BattleEffect.clip = lAudioClip;
			v_Source_Sound_BattleEffect.Play();
		} else {
			v_Source_Sound_BattleEffect.PlayOneShot(lAudioClip);
		}
	}

	public void PlayMenuSound(eSoundsMenu inType)
	{
		if(!GameDefaults.SoundEnabled) {
			return;
		}
		
		AudioClip lAudioClip = GetClip(eClipLists.ListSFX, inType.ToString());
		if (lAudioClip != null) {
			v_Source_Sound_Menu.PlayOneShot(lAudioClip);
		}
	}
	
	// Play sound if not already playing - otherwise ignore
	public void PlaySpeech(eGender inGender)
	{
		if(!GameDefaults.SoundEnabled) {
			return;
		}
		
		if(v_Source_Sound_Menu.isPlaying) {
			return;
		}
		
		// Speech uses the menu source and is skipped while that source is playing. The enum value
		// indexes pVoiceGender, so eGender's values 0 and 1 must mean male and female.
		v_Source_Sound_Menu.clip = pVoiceGender[(int)inGender];
		v_Source_Sound_Menu.Play();
	}

	private AudioClip GetClip(eClipLists inList, String inName, bool inIsLong = false)
	{
		List<AudioClip> lSourceList = (inList == eClipLists.ListSFX) ? pClipsSFX : pClipsMusic;
		
		for (int i=0; i<lSourceList.Count;i++) {
			// A prefix match where the first hit in list order wins. For a dungeon named X,
			// "Dungeon_X" also matches "Dungeon_X_Boss", so when inIsLong is set, names containing
			// Boss are skipped and the regular track is returned.
			if (lSourceList[i].name.StartsWith(inName)) {
				// Filter out Boss only
				if (inIsLong && lSourceList[i].name.Contains("Boss")) {
					continue;
				}
				pIndexLastUsed = i;
				return lSourceList[i];
			}
		}

		pIndexLastUsed = -1;
		return null;
	}

	// Hack to renew music when muting/unmuting changes:
	public void ResumeMusic()
	{
		if (GameDefaults.MusicEnabled && !v_Source_Music.isPlaying) {
			PlayMusic(pCurrentMusic);
		}
		
		if (!GameDefaults.MusicEnabled && v_Source_Music.isPlaying) {
			v_Source_Music.Stop();
		}
	}
	
	public void MuteMusic() {
		iMusicStopped = true;
	}
}
