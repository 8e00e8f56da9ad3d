/*
 * Inspector-filled bank of audio clips grouped by event, with a lookup that maps a sound type
 * string to one clip. Music is a single clip; every other type picks at random from its list, so
 * several variants of one event can be assigned and one is chosen per play. SoundController passes
 * its SOUND_ constants here and plays what it gets back, treating null as nothing to play.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioData : MonoBehaviour {
	[Header("Music")]
	[Space(30)]
	public AudioClip music;
	/// <summary>
	/// The slider keeps this between 0 and 1; SoundController copies it to the music source each
	/// time music starts.
	/// </summary>
	[Range(0f, 1f)]
	public float 	  musicVolume = 0.6f;
	
	
	
	[Header("Cube default sounds")]
	[Space(20)]
	public List<AudioClip> cubeShot = new List<AudioClip>();
	public List<AudioClip> cubeCollide = new List<AudioClip>();
	public List<AudioClip> cubeDrop = new List<AudioClip>();
	
	
	
	
	/// <summary>
	/// Per-number merge lists, reached by the literal strings SOUND_CUBE_MERGE2 through
	/// SOUND_CUBE_MERGE2048 rather than by SoundController constants.
	/// </summary>
	[Header("New merge sounds")]
	[Space(20)]
	public List<AudioClip> cubeMerge2 = new List<AudioClip>();
	public List<AudioClip> cubeMerge4 = new List<AudioClip>();
	public List<AudioClip> cubeMerge8 = new List<AudioClip>();
	public List<AudioClip> cubeMerge16 = new List<AudioClip>();
	public List<AudioClip> cubeMerge32 = new List<AudioClip>();
	public List<AudioClip> cubeMerge64 = new List<AudioClip>();
	public List<AudioClip> cubeMerge128 = new List<AudioClip>();
	public List<AudioClip> cubeMerge256 = new List<AudioClip>();
	public List<AudioClip> cubeMerge512 = new List<AudioClip>();
	public List<AudioClip> cubeMerge1024 = new List<AudioClip>();
	public List<AudioClip> cubeMerge2048 = new List<AudioClip>();
	
	
	
	
	/// <summary>
	/// Size-banded merge lists, reached through the SoundController SOUND_CUBE_MERGE_SMALL, MEDIUM,
	/// LARGE and MAXIMUM constants.
	/// </summary>
	[Header("Cube merge sounds")]
	[Space(20)]
	public List<AudioClip> cubeMergeSmall = new List<AudioClip>();
	public List<AudioClip> cubeMergeMedium = new List<AudioClip>();
	public List<AudioClip> cubeMergeLarge = new List<AudioClip>();
	public List<AudioClip> cubeMergeMaximum = new List<AudioClip>();
	
	
	
	
	[Header("Heart sounds")]
	[Space(20)]
	public List<AudioClip> heartShot = new List<AudioClip>();
	public List<AudioClip> heartExplosion = new List<AudioClip>();
	
	
	
	
	[Header("Boms sounds")]
	[Space(20)]
	public List<AudioClip> bombShot = new List<AudioClip>();
	public List<AudioClip> bombExplosion = new List<AudioClip>();
	
	
	
	
	[Header("UI sounds")]
	[Space(20)]
	public List<AudioClip> buttonClick = new List<AudioClip>();
	public List<AudioClip> boosterClick = new List<AudioClip>();
	public List<AudioClip> endGameWindow = new List<AudioClip>();
	public List<AudioClip> newLevelWindow = new List<AudioClip>();

	[HideInInspector]
	public AudioClip GetAudioClip(string type) {
		// Stays null for any type without a case below, and for a case whose list is null or
		// empty, so callers must handle a null result.
		AudioClip sound = null;
		
		switch (type) {
			case SoundController.SOUND_MUSIC: sound = music; break;
			
			case SoundController.SOUND_CUBE_SHOT: 	   sound = GetRandomAudioClip(cubeShot); break;
			case SoundController.SOUND_CUBE_COLLIDE:   sound = GetRandomAudioClip(cubeCollide); break;	
			case SoundController.SOUND_CUBE_DROP:      sound = GetRandomAudioClip(cubeDrop); break;
			case SoundController.SOUND_CUBE_MERGE_SMALL: 		sound = GetRandomAudioClip(cubeMergeSmall); break;
			case SoundController.SOUND_CUBE_MERGE_MEDIUM:      	sound = GetRandomAudioClip(cubeMergeMedium); break;
			case SoundController.SOUND_CUBE_MERGE_LARGE:  		sound = GetRandomAudioClip(cubeMergeLarge); break;
			case SoundController.SOUND_CUBE_MERGE_MAXIMUM:        sound = GetRandomAudioClip(cubeMergeMaximum); break;
			
			// A caller must build these keys exactly, e.g. SOUND_CUBE_MERGE64; any other spelling
			// or an unlisted number falls through to null.
			case "SOUND_CUBE_MERGE2": sound = GetRandomAudioClip(cubeMerge2); break;
			case "SOUND_CUBE_MERGE4": sound = GetRandomAudioClip(cubeMerge4); break;
			case "SOUND_CUBE_MERGE8": sound = GetRandomAudioClip(cubeMerge8); break;
			case "SOUND_CUBE_MERGE16": sound = GetRandomAudioClip(cubeMerge16); break;
			case "SOUND_CUBE_MERGE32": sound = GetRandomAudioClip(cubeMerge32); break;
			case "SOUND_CUBE_MERGE64": sound = GetRandomAudioClip(cubeMerge64); break;
			case "SOUND_CUBE_MERGE128": sound = GetRandomAudioClip(cubeMerge128); break;
			case "SOUND_CUBE_MERGE256": sound = GetRandomAudioClip(cubeMerge256); break;
			case "SOUND_CUBE_MERGE512": sound = GetRandomAudioClip(cubeMerge512); break;
			case "SOUND_CUBE_MERGE1024": sound = GetRandomAudioClip(cubeMerge1024); break;
			case "SOUND_CUBE_MERGE2048": sound = GetRandomAudioClip(cubeMerge2048); break;
			
			case SoundController.SOUND_HEART_SHOT: sound = GetRandomAudioClip(heartShot); break;
			case SoundController.SOUND_HEART_EXPLOSION: sound = GetRandomAudioClip(heartExplosion); break;
			
			case SoundController.SOUND_BOMB_SHOT: sound = GetRandomAudioClip(bombShot); break;
			case SoundController.SOUND_BOMB_EXPLOSION: sound = GetRandomAudioClip(bombExplosion); break;
			
			case SoundController.SOUND_UI_BUTTON: sound = GetRandomAudioClip(buttonClick); break;
			case SoundController.SOUND_UI_BOOSTER_CLICK: sound = GetRandomAudioClip(boosterClick); break;
			case SoundController.SOUND_UI_END_GAME_WINDOW: sound = GetRandomAudioClip(endGameWindow); break;
			case SoundController.SOUND_UI_NEW_LEVEL_WINDOW: sound = GetRandomAudioClip(newLevelWindow); break;
		}
		
		return sound;
	}

	private AudioClip GetRandomAudioClip(List<AudioClip> list) {
		if (list == null) return null;
		if (list.Count == 0) return null;
		if (list.Count == 1) return list[0];

		// Random.Range with int bounds excludes the upper bound, so with Count 3 the index is 0, 1
		// or 2.
		return list[Random.Range(0, list.Count)];
	}
}
