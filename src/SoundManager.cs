/*
 * Plays the game's one-shot sound effects through a single AudioSource, reached through the static
 * instance, and applies the mute flag every frame.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so callers must not use it before this component has started; a
	/// SoundManager that starts later replaces it.
	/// </summary>
	public static SoundManager instance = null;

	public bool mute;

	[Header("Sound Effects")]
	public AudioClip playerExplode;
	public AudioClip blockExplode;
	public AudioClip skillPickup;
	public AudioClip starPickup;
	public AudioClip achievement;
	public AudioClip headStart;
	public AudioClip highscore;
	public AudioClip comboSound;

	AudioSource source;

	void Start () {
		instance = this;
		source = GetComponent<AudioSource>();
	}

	void Update () {
		// Copying the flag every frame lets mute be toggled from the Inspector or from other
		// scripts.
		source.mute = mute;
	}

	public void PlayPlayerExplode()
	{
		source.volume = 1;
		source.PlayOneShot(playerExplode);
	}

	public void PlayBlockExplode()
	{
		source.volume = 1;
		source.PlayOneShot(blockExplode);
	}

	public void PlayPickupStar()
	{
		source.volume = 1;
		source.PlayOneShot(starPickup);
	}

	public void PlayPickupSkill()
	{
		source.volume = 1;
		source.PlayOneShot(skillPickup);
	}

	public void PlayOpenAchievement()
	{
		source.volume = 1;
		source.PlayOneShot(achievement);
	}

	public void PlayHeadStart()
	{
		source.volume = 1;
		source.PlayOneShot(headStart);
	}

	public void PlayHighScore()
	{
		source.volume = 1;
		source.PlayOneShot(highscore);
	}

	public void PlayCombo()
	{
		// Combo plays at half volume, and every other clip sets the volume back to 1.
		source.volume = 0.5f;
		source.PlayOneShot(comboSound);
	}

}
