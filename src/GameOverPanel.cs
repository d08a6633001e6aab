/*
 * Fills the game-over panel with the round's results and records the score. Each time the panel is
 * enabled, it reads time and blockDest from GameManager.instance and computes the score. It then
 * saves a new local high score, submits the score through GoogleController and, when logged in,
 * the Facebook Graph API, and tells the AdmobController the round has ended. The play-again button
 * restarts the round through GameManager after a short real-time delay, guarded against repeated
 * presses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Facebook.Unity;

public class GameOverPanel : MonoBehaviour {

    public Text textTime;
    public Text textBlock;
    public Text textScore;
    public GameObject highscoreObject;

    bool bWaiting;
    // Use this for initialization
    void Start () {
        // Runs once after the first OnEnable and repeats its scoring and saving.
        int time = GameManager.instance.time;
        int block = GameManager.instance.blockDest;


        // Each second counts once and each destroyed block counts five times: 30 s and 4 blocks
        // give 30 + 20 = 50.
        int score = time + block * 5;
        textTime.text = string.Empty + time + "x1";
        textBlock.text = string.Empty + block + "x5";
        textScore.text = string.Empty + score;        
        SaveScore(score);
    }

    public void OnPlayAgain()
    {
        Debug.Log("Play: " + bWaiting);
        // bWaiting ignores further presses during the delay, so a burst of presses starts only one
        // restart.
        if (bWaiting == false)
        {
            Debug.Log("Play Again Button Pressed, Game Restarting...");
            
            StartCoroutine(Wait(0.1f));
        }
    }
    public void OnClickedHome()
    {
        SceneManager.LoadScene("Launcher");
    }
    private void OnEnable()
    {
        int time = GameManager.instance.time;
        int block = GameManager.instance.blockDest;


        int score = time + block * 5;
        textTime.text = string.Empty + time + "x1";
        textBlock.text = string.Empty + block + "x5";
        textScore.text = string.Empty + score;
        SaveScore(score);

        // Cleared on every enable so the button works at the next game over, even if a Wait
        // stopped because the panel was deactivated.
        bWaiting = false;
        // The AdmobController is taken from the object named GameManager; if the component is
        // missing, the problem is logged and ad handling is skipped.
        AdmobController adController = GameObject.Find("GameManager").GetComponent<AdmobController>();
        if(adController == null)
        {
            Debug.LogError("AdmobController NULL PROBLEM !", this);
            return;
        }
        adController.OnGameOver();
    }
    void SaveScore(int score)
    {
        if (PlayerPrefs.HasKey("highscore"))
        {
            int currscore = PlayerPrefs.GetInt("highscore");

            // Only a strictly higher score replaces the stored one and triggers the badge and
            // sound; an equal score changes nothing, and the very first score is stored without
            // either.
            if (score > currscore)
            {
                PlayerPrefs.SetInt("highscore", score);
                highscoreObject.SetActive(true);
                SoundManager.instance.PlayHighScore();
            }

        }
        else
        {
            PlayerPrefs.SetInt("highscore", score);
        }

        //post to local google
        if (GoogleController.Instance)
        {
            GoogleController.Instance.PostScore(score);
        }

        // Posting needs an initialized SDK and a logged-in user; the raw reply is logged whether
        // the post succeeded or failed.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            var scoreData = new Dictionary<string, string>();
            scoreData.Add("score", score.ToString());
            FB.API("me/scores", HttpMethod.POST, result =>
            {
                Debug.Log("Score submit result: " + result.RawResult);
            }, scoreData);
        }
    }
    IEnumerator Wait(float delay)
    {
        bWaiting = true;
        // Uses real time, so the delay also passes when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(delay);
        bWaiting = false;
        GameManager.instance.Restart();
    }
}
