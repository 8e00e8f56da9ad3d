/*
 * Plays music and one-shot sounds requested through game events, using AudioData to turn sound ids
 * into clips. Music has one dedicated looping source; effects take the first idle source from a
 * pool that grows whenever every source is busy. Init must run after game data is loaded, because
 * it copies the sound and music settings and then starts the music.
 */
using System.Collections.Generic;
using System.Resources;
using UnityEngine;
using UnityEngine.Events;

public class SoundController : MonoBehaviour {
	public static SoundController instance;
	
	public const string SOUND_MUSIC = "SOUND_MUSIC";
	
	public const string SOUND_CUBE_SHOT = "SOUND_CUBE_SHOT";
	public const string SOUND_CUBE_COLLIDE = "SOUND_CUBE_COLLIDE";
	public const string SOUND_CUBE_DROP = "SOUND_CUBE_DROP";
	public const string SOUND_CUBE_MERGE = "SOUND_CUBE_MERGE";
	
	public const string SOUND_CUBE_MERGE_SMALL = "SOUND_CUBE_MERGE_SMALL";
	public const string SOUND_CUBE_MERGE_MEDIUM = "SOUND_CUBE_MERGE_MEDIUM";
	public const string SOUND_CUBE_MERGE_LARGE = "SOUND_CUBE_MERGE_LARGE";
	public const string SOUND_CUBE_MERGE_MAXIMUM = "SOUND_CUBE_MERGE_MAXIMUM";
	
	public const string SOUND_HEART_SHOT = "SOUND_HEART_SHOT";
	public const string SOUND_HEART_EXPLOSION = "SOUND_HEART_EXPLOSION";
	
	public const string SOUND_BOMB_SHOT = "SOUND_BOMB_SHOT";
	public const string SOUND_BOMB_EXPLOSION = "SOUND_BOMB_EXPLOSION";
	
	public const string SOUND_UI_BUTTON = "SOUND_UI_BUTTON";
	public const string SOUND_UI_BOOSTER_CLICK = "SOUND_UI_BOOSTER_CLICK";
	public const string SOUND_UI_END_GAME_WINDOW = "SOUND_UI_END_GAME_WINDOW";
	public const string SOUND_UI_NEW_LEVEL_WINDOW = "SOUND_UI_NEW_LEVEL_WINDOW";
	
	[HideInInspector] private bool _soundEnabled = true;
	
	
	private bool _musicEnabled = true;
	
	public bool soundEnabled {
		get { return _soundEnabled; }
		set {
			_soundEnabled = value;
			
			// Only the pooled effect sources stop; music is governed by musicEnabled alone.
			if (!_soundEnabled) StopAllSounds();
		}
	}
	
	public bool musicEnabled {
		get { return _musicEnabled; }
		set {
			_musicEnabled = value;
			
			// Turning music back on restarts the track from its beginning.
			if (!_musicEnabled) StopMusic();
			else OnPlayMusic(SOUND_MUSIC);
		}
	}
	
	private List<AudioSource> audioSources = new List<AudioSource>();
	private AudioData audioData;
	private AudioSource musicSource;
	
	private float _musicVolume;
	
	private void Awake() {
		instance = this;
		
		audioData = gameObject.GetComponent<AudioData>();
		musicSource = gameObject.AddComponent<AudioSource>();
	}
	
	private void Start() {
		GameController.instance.events.playSound.AddListener(OnPlaySound);
		GameController.instance.events.playMusic.AddListener(OnPlayMusic);
	}
	
	public void Init() {
		// The backing fields are set directly, so no stop call runs during startup.
		_musicEnabled = GameController.instance.gameData.settingsMusic;
		_soundEnabled = GameController.instance.gameData.settingsSounds;
		
		OnPlayMusic(SOUND_MUSIC);
	}
	
	private void OnPlayMusic(string musicId) {
		if (!musicEnabled) return;
		
		var audioClip = audioData.GetAudioClip(musicId);
		
		musicSource.Stop();
		
		// Every start resets the volume to the configured level, which also undoes an earlier
		// MuteMusic(true).
		musicSource.volume = audioData.musicVolume;
		musicSource.clip = audioClip;
		musicSource.loop = true;
		
		musicSource.Play();
	}
	
	public void MuteMusic(bool mute) {
		if (mute) {
			_musicVolume = musicSource.volume;
			musicSource.volume = 0;
		}
		else {
			musicSource.volume = _musicVolume;
		}
	}
	
	private void OnPlaySound(string soundId) {
		if (!soundEnabled) 	return;
		
		var audioClip 	= audioData.GetAudioClip(soundId);
		
		// A missing clip is logged and skipped rather than played silently.
		if (audioClip == null) {
			Debug.Log("Can't find sound " + soundId);
			return;
		}
		
		var audioSource = GetAudioSource();
		audioSource.clip = audioClip;
		audioSource.loop = false;
		
		// With itense at 0 the range is 1 to 1, so the pitch is always 1.
		float itense = 0;
		audioSource.pitch = Random.Range(1 - itense, 1 + itense);
		
		audioSource.Play();
	}
	
	/// <summary>
	/// Sources are never removed, so the pool size equals the largest number of effects that have
	/// played at once.
	/// </summary>
	private AudioSource GetAudioSource() {
		foreach (var audioSource in audioSources) {
			if (!audioSource.isPlaying) return audioSource;
		}
		
		var newAudioSource = gameObject.AddComponent<AudioSource>();
		audioSources.Add(newAudioSource);
		
		return newAudioSource;
	}
	
	private void StopAllSounds() {
		foreach (var audioSource in audioSources) {
			audioSource.Stop();
		}
	}
	
	private void StopMusic() {
		musicSource.Stop();
	}
}
