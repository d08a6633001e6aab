using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Play Games sign-in and leaderboard. One instance is kept across scene loads.
/// </summary>
public class GoogleController : MonoBehaviour {

    public static GoogleController Instance = null;

    void Awake()
    {
        // A copy built by a later scene load gives way to the kept one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoginPlayGames()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) => {
            Debug.Log("Play Games login: " + success);
            if (success)
            {
                PlayerPrefs.SetInt("log_playgames", 1);
            }
        });
    }

    public void PostScore(int score)
    {
        if (!Social.localUser.authenticated)
        {
            //if nobody login, dont post score
            return;
        }
        Social.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) => {
            Debug.Log("Score posted: " + success);
        });
    }
}
