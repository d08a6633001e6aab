/*
 * Drives the pause overlay: OnPause switches GameManager to Pause, and OnPlayResume fades this
 * panel out, counts down on countDown and then switches the state back to playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour {
    public RectTransform countDown;
    float timePassed;
    public float waitingForStart = 1.5f;
    public float fadeOutPanel = 0.2f;

	// Use this for initialization
	void Start () {
	}

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPause()
    {
        GameManager.instance.ChangeGameState(GameManager.GameState.Pause);
    }

    public void OnPlayResume()
    {	
        // A second press starts the sequence over instead of running two at once.
        StopAllCoroutines();
        StartCoroutine(DelayPlay());
    }

    public void OnClickHome()
    {
        SceneManager.LoadScene("Launcher");
    }

    IEnumerator DelayPlay()
    {
        // Alpha is timePassed * 5, so with the default 0.2 it runs from 1 to 0; another
        // fadeOutPanel changes the starting value.
        timePassed = fadeOutPanel;

        while(timePassed >= 0)
        {
            yield return new WaitForEndOfFrame();
            // Needs a CanvasGroup on this same object.
            this.gameObject.GetComponent<CanvasGroup>().alpha = (timePassed * 5);
            timePassed-= Time.deltaTime;
        }

        this.gameObject.GetComponent<CanvasGroup>().alpha = 0;

        timePassed = waitingForStart;
        countDown.GetComponent<Text>().text = "" + (int)timePassed;
        countDown.gameObject.SetActive(true);

        while (timePassed > 0)
        {
            yield return new WaitForEndOfFrame();
            timePassed -= Time.deltaTime;
            // With waitingForStart 1.5 the text shows 1 for about half a second, then GO! for the
            // last second, because the cast truncates.
            if((int)timePassed == 0)
            {
                countDown.GetComponent<Text>().text = "GO!";
                
            }
            else
            {
                countDown.GetComponent<Text>().text = "" + (int)timePassed;
            }
        }
        // Play resumes only after the countdown reaches zero; stopping this coroutine early leaves
        // the state at Pause.
        GameManager.instance.ChangeGameState(GameManager.GameState.Playin);
        countDown.gameObject.SetActive(false);

    }
}
