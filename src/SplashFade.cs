/*
 * Fades a splash image in, holds it, fades it out and then loads the scene named by loadLevel,
 * taking about 4.1 seconds in total.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashFade : MonoBehaviour {

	public Image splashImage;
	public string loadLevel;

	// Use this for initialization
	IEnumerator Start () {

		// Starts fully transparent so the fade-in begins from invisible.
		splashImage.canvasRenderer.SetAlpha(0.0f);
		FadeIn();
		yield return new WaitForSeconds(3);
		FadeOut();
		yield return new WaitForSeconds(1.1f);
		SceneManager.LoadScene(loadLevel);
	}

	void FadeIn(){
		splashImage.CrossFadeAlpha(1.0f,1.5f,false);
	}

	void FadeOut(){
		splashImage.CrossFadeAlpha(0f,1.0f,true);
	}
}
