/*
 * Plays the game's music and sound effects through the AudioSources on one persistent GameObject,
 * kept as a single static instance. Sources 0 and 1 are looping music channels that
 * ChangeMusicAnim crossfades between, with currentASPlaying tracking the live one. Sources from
 * index 2 up are one-shot effect slots handed out in turn by PlayGivenSound. The sound and fx
 * flags are read from PlayerPreferences at Start and written back whenever they change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioHandler : MonoBehaviour {

	public static AudioHandler instance;

	private AudioSource[] audioSources;

	public AudioClip themeMusic;
	public AudioClip gameMusic;
	public List<AudioClip> battleMusic;

	public AudioClip tileClicked;
	public List<AudioClip> playerHit;
	public List<AudioClip> enemyHit;
	public List<AudioClip> footsteps;
	public AudioClip pageTurn;

	public AudioClip battleWon;
	public AudioClip battleLost;
	public AudioClip enemyReveal;

	public AudioClip chestOpen;
	public AudioClip weaponReward;
	public AudioClip weaponUpgrade;
	public AudioClip spellReward;
	public AudioClip rewardMap;

	public AudioClip heal;
	public AudioClip summon;
	public AudioClip shuffle;
	public AudioClip annihilate;

	public AudioClip flag;
	public AudioClip skull;

	public AudioClip levelUp;

	private bool sound;
	private bool fx;
	private int counter;

	private int playerHitListLength;
	private int enemyHitListLength;
	private int footstepsListLength;
	private int currentASPlaying;
	private int battleMusicListLength;
	private IEnumerator musicChange;

	private void Awake(){
		
		if (instance == null) {
			DontDestroyOnLoad (this.gameObject);
			instance = this;
		} else if (instance != this) {
			Destroy (this.gameObject);
		}

		// Awake needs at least six AudioSource components on this object, because indexes 0 to 5
		// are set directly below.
		audioSources = GetComponents<AudioSource> ();

		audioSources [0].loop = true;
		audioSources [1].loop = true;

		for (int i = 2; i < 6; i++) {
			audioSources [i].loop = false;
		}

		// The lengths are cached once, so clips added to these lists after Awake are never picked.
		// An empty list makes Random.Range(0, 0) return 0, and indexing that list then throws.
		playerHitListLength = playerHit.Count;
		enemyHitListLength = enemyHit.Count;
		footstepsListLength = footsteps.Count;
		battleMusicListLength = battleMusic.Count;
		currentASPlaying = 0;

		// The first effect slot used is 3; with six sources the slots cycle 3, 4, 5, 2, 3 and so
		// on.
		counter = 3;

	}

	//Get audio state from user preferences
	public void Start() {
		sound = PlayerPreferences.pp.soundMusic;
		fx = PlayerPreferences.pp.soundFX;
		PlayMusic ();
	}

	/// <summary>
	/// Sets music on or off, saves the choice and restarts or stops music through PlayMusic.
	/// ChangeSound does the same but flips the current value.
	/// </summary>
	public void SetSound(bool val){
		sound = val;
		PlayerPreferences.pp.soundMusic = sound;
		PlayerPreferences.pp.SaveData ();
		PlayMusic ();
	}

	/// <summary>
	/// Only gates future PlaySound calls; effects already playing are left to finish.
	/// </summary>
	public void SetFX(bool val){
		fx = val;
		PlayerPreferences.pp.soundFX = fx;
		PlayerPreferences.pp.SaveData ();
	}

	public void ChangeSound() {
		sound = !sound;
		PlayerPreferences.pp.soundMusic = sound;
		PlayerPreferences.pp.SaveData ();
		PlayMusic ();
	}

	public void ChangeFX() {
		fx = !fx;
		PlayerPreferences.pp.soundFX = fx;
		PlayerPreferences.pp.SaveData ();
	}

	//based on param play music
	public void PlayMusic() {
		// Always restarts the menu theme on source 0, whichever channel the last crossfade left
		// playing; a crossfade still running is stopped first.
		if (musicChange != null)
			StopCoroutine (musicChange);
		if (sound) {
			audioSources[0].clip = themeMusic;
			audioSources[0].volume = 1.0f;
			audioSources[0].Play ();
		} else {
			audioSources [0].Stop ();
			audioSources [1].Stop ();
		}
	}

	/// <summary>
	/// While a crossfade or MuteSoundForTimeAnim runs, their per-frame volume writes override these
	/// values.
	/// </summary>
	public void MuteMusic(){
		audioSources[0].volume = 0.0f;
		audioSources[1].volume = 0.0f;
	}

	public void UnMuteMusic(){
		audioSources[0].volume = 1.0f;
		audioSources[1].volume = 1.0f;
	}

	public void PlaySound(E_SoundType soundType)
	{	
		if (fx) {
			PlayFXSound (soundType);
		}
	}

	public void PlayMusic(E_ThemeMusic musicToPlay)
	{	
		// Does nothing while music is off, so no crossfade swaps channels in the meantime. A
		// crossfade still running is stopped, so it cannot fade out the track started here.
		if (sound) {
			if (musicChange != null)
				StopCoroutine (musicChange);
			musicChange = ChangeMusicAnim (musicToPlay);
			StartCoroutine (musicChange);
		}
	}

	/// <summary>
	/// The coroutine is not kept in musicChange, so PlayMusic does not stop it.
	/// </summary>
	public void MuteMusicForTime(float time)
	{	
		if (sound) {
		    StartCoroutine (MuteSoundForTimeAnim (time));
		}
	}

	private IEnumerator MuteSoundForTimeAnim(float time){
		
		audioSources [0].volume = 0f;
		audioSources [1].volume = 0f;
		yield return new WaitForSeconds (time);


		// Fades back in at five times real time: volume rises by deltaTime × 5 per frame, so at 60
		// fps it reaches 1 in about 12 frames, roughly 0.2 s.
		float curTime = 0;
		while (curTime < 1.0f) {
			curTime += Time.deltaTime * 5;
			audioSources [0].volume = curTime;
			audioSources [1].volume = curTime;
			yield return null;
		}

		audioSources [0].volume = 1.0f;
		audioSources [1].volume = 1.0f;
	}

	/// <summary>
	/// Loads the clip for soundType into the current effect slot, picking a random variant for hit
	/// and footstep sounds, then plays it and advances the slot.
	/// </summary>
	private void PlayFXSound(E_SoundType soundType){

		audioSources [counter].volume = 1.0f;
		switch (soundType) {
		case E_SoundType.TileClicked:
			audioSources [counter].clip = tileClicked;
			break;
		case E_SoundType.PlayerHit:
			audioSources [counter].clip = playerHit [UnityEngine.Random.Range (0, playerHitListLength)];
			break;
		case E_SoundType.EnemyHit:
			audioSources [counter].clip = enemyHit [UnityEngine.Random.Range (0, enemyHitListLength)];
			break;
		case E_SoundType.Footstep:
			audioSources [counter].clip = footsteps [UnityEngine.Random.Range (0, footstepsListLength)];
			break;
		case E_SoundType.PageTurn:
			audioSources [counter].clip = pageTurn;
			break;
		case E_SoundType.Victory:
			audioSources [counter].clip = battleWon;
			break;
		case E_SoundType.Loose:
			audioSources [counter].clip = battleLost;
			break;
		case E_SoundType.EnemyReveal:
			audioSources [counter].clip = enemyReveal;
			break;
		case E_SoundType.ChestOpen:
			audioSources [counter].clip = chestOpen;
			break;
		case E_SoundType.RewardSpell:
			audioSources [counter].clip = spellReward;
			break;
		case E_SoundType.RewardWeaponNew:
			audioSources [counter].clip = weaponReward;
			break;
		case E_SoundType.RewardWeaponUpgrade:
			audioSources [counter].clip = weaponUpgrade;
			break;
		case E_SoundType.SpellHeal:
			audioSources [counter].clip = heal;
			break;
		case E_SoundType.SpellShuffle:
			audioSources [counter].clip = shuffle;
			break;
		case E_SoundType.SpellSummon:
			audioSources [counter].clip = summon;
			break;
		case E_SoundType.SpellAnnihilate:
			audioSources [counter].clip = annihilate;
			break;
		case E_SoundType.Flag:
			audioSources [counter].clip = flag;
			break;
		case E_SoundType.Skull:
			audioSources [counter].clip = skull;
			break;
		case E_SoundType.LevelUp:
			audioSources [counter].clip = levelUp;
			break;
		case E_SoundType.RewardMap:
			audioSources [counter].clip = rewardMap;
			break;
		}
		PlayGivenSound ();
	}

	/// <summary>
	/// Wraps back to 2 once counter reaches audioSources.Length, so effects never use music sources
	/// 0 and 1. Reusing a slot that is still playing cuts off its previous clip.
	/// </summary>
	private void PlayGivenSound(){
		audioSources [counter].Play ();
		counter++;
		if (counter + 1 > audioSources.Length) {
			counter = 2;
		}

	}

	/// <summary>
	/// Any value other than the three listed falls back to the menu theme.
	/// </summary>
	private AudioClip GetAudioClip(E_ThemeMusic musicToPlay){
		switch(musicToPlay){
		case E_ThemeMusic.Menu:
			return themeMusic;
		case E_ThemeMusic.Game:
			return gameMusic;
		case E_ThemeMusic.Battle:
			return battleMusic [UnityEngine.Random.Range (0, battleMusicListLength)];
		}

		return themeMusic;

	}

	/// <summary>
	/// Crossfades from the live music channel to the other over about one second. currentASPlaying
	/// is flipped before the first yield, so a following call fades out the channel this call
	/// started.
	/// </summary>
	private IEnumerator ChangeMusicAnim(E_ThemeMusic musicToPlay){

		AudioSource endingAS;
		AudioSource startingAS;

		if(currentASPlaying == 0){
			endingAS = audioSources[0];
			startingAS = audioSources[1];
			currentASPlaying = 1;
		}else{
			endingAS = audioSources[1];
			startingAS = audioSources[0];
			currentASPlaying = 0;
		}

		startingAS.volume = 0;
		startingAS.clip = GetAudioClip (musicToPlay);
		startingAS.Play ();

		float time = 0;
		// The fade is linear in frame time: at a steady 0.02 s per frame, time reaches 1 after 50
		// frames, moving each volume by 0.02 per step.
		while (time < 1.0f) {
			time += Time.deltaTime;

			endingAS.volume = 1.0f - time ;
			startingAS.volume = time ;
			yield return null;
		}

		// time usually ends slightly above 1, so the volumes are snapped to exactly 0 and 1 and
		// the old channel is stopped.
		endingAS.volume = 0;
		endingAS.Stop ();
		startingAS.volume = 1.0f;


	}
}
