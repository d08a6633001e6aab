/*
 * Fades the background music in when a round starts and out when it ends, and copies the global
 * mute flag every frame. GameStart and GameOver set playState and start the matching coroutine on
 * the same AudioSource. FadeOut checks playState every frame and stops early once GameStart has
 * run, so it does not pull a new fade-in back down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FonMusic : MonoBehaviour {

    public enum PlayState
    {
        In,
        Out,
        Playing
    }

    AudioSource fonSource;
    float vol;
    PlayState playState;

	// Use this for initialization
	void Start () {
        fonSource = GetComponent<AudioSource>();
        fonSource.volume = vol;
        GameStart();
    }
	
	// Update is called once per frame
	void Update () {

        fonSource.mute = SoundManager.instance.mute;
    }

    public void GameStart()
    {
        playState = PlayState.In;
        StartCoroutine(FadeIn(fonSource, 2f));
    }

    public void GameOver()
    {
        playState = PlayState.Out;
        StartCoroutine(FadeOut(fonSource, 1f));
    }

    public IEnumerator FadeOut(AudioSource audioSource, float FadeTime)
    {
        float startVolume = audioSource.volume;
        while (audioSource.volume > 0)
        {
            // A linear drop sized so startVolume reaches zero after FadeTime seconds; starting at
            // 0.25 with 1 s, it falls 0.25 per second.
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
            if(playState==PlayState.In)
            {
                yield break;
            }
            yield return null;
        }
        audioSource.Stop();
        // After Stop, the starting level is put back so the source keeps its volume setting.
        audioSource.volume = startVolume;
    }

    public IEnumerator FadeIn(AudioSource audioSource, float FadeTime)
    {
        audioSource.Play();
        audioSource.volume = 0.0f;
        while (audioSource.volume < 0.25f)
        {
            // Rises by 0.1 / FadeTime per second; with the 2 s from GameStart that is 0.05 per
            // second, so reaching 0.25 takes about 5 s, and the line after the loop trims the last
            // frame's overshoot.
            audioSource.volume += 0.1f * Time.deltaTime / FadeTime;
            yield return null;
        }
        audioSource.volume = 0.25f;
    }
}
