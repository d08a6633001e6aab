/*
 * Drives the launcher menu's buttons, which load the Playing, Store or MainMenu scene, show or
 * hide the settings, share and highscore panels, or quit. On start it reads stored login flags
 * from PlayerPrefs and may begin background Facebook or Play Games logins through coroutines. The
 * highscore panel depends on a fixed order: an Open animation trigger is sent when the panel is
 * shown, and a Close trigger is sent before a delayed deactivation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LauncherManager : MonoBehaviour
{

    [Header("Kite Properties")]
    public List<GameObject> kiteList;
    public GameObject panelHighscore;
    public int indexOfKite;

    [Header("Settings Panel")]
    public GameObject settings;

    [Header("Share Panel")]
    public GameObject share;

    [Header("Text References")]
    public Text textHighscore;

    [Header("Animators")]
    public Animator animatorHighScore;

    void Start()
    {
        // Facebook login starts again only when the stored flag is exactly 1, so a missing key or
        // a 0 skips it.
        if (PlayerPrefs.HasKey("log_facebook") && PlayerPrefs.GetInt("log_facebook") == 1)
        {
            StartCoroutine(BackgroundLoginFacebook());
        }
        // On the very first run the Play Games flag is written as 0 and no login is attempted
        // during that run.
        if (!PlayerPrefs.HasKey("log_playgames"))
        {
            PlayerPrefs.SetInt("log_playgames", 0);       
        }
        else
        {
            if(PlayerPrefs.GetInt("log_playgames") == 1)
            {
                StartCoroutine(BackgroundLoginPlayGames());
            }
        }
    }
    public void OnPlay()
    {
        Debug.Log("Playing");
        SceneManager.LoadScene("Playing");
    }
    public void OnMarketOpen()
    {
        SceneManager.LoadScene("Store");

    }

    public void OnHighscore() 
    {
        panelHighscore.SetActive(true);
        animatorHighScore.SetTrigger("Open");

        // Falls back to "0" so the label never shows stale text when no score has been saved.
        if (PlayerPrefs.HasKey("highscore"))
        {
            textHighscore.text = PlayerPrefs.GetInt("highscore").ToString();
        }
        else
        {
            textHighscore.text = "0";
        }
        

    }

    public void OnTutorial()
    {
        // Clears the stored tutorial flag before loading the same scene that OnPlay uses.
        PlayerPrefs.SetInt("tutorial", 0);
        SceneManager.LoadScene("Playing");
    }

    public void OnSettingsOpened()
    {
        settings.SetActive(true);
    }

    public void OnSettingsClosed()
    {
        settings.SetActive(false);
    }

    public void OnShareOpened()
    {
        share.SetActive(true);
    }

    public void OnShareClosed()
    {
        share.SetActive(false);
    }

    public void CloseHighscore()
    {
        animatorHighScore.SetTrigger("Close");
        // The panel stays active for 1.5 seconds after the Close trigger so the closing animation
        // stays visible before it is hidden.
        StartCoroutine(HighscorePanelVisib(false));
    }
    public void OnExit()
    {
        Application.Quit();
    }


    /// <summary>
    /// Expects six hex digits with no leading '#'. For example, "FF8000" becomes (255, 128, 0) with
    /// full alpha, while a shorter string makes Substring throw.
    /// </summary>
    Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }



    IEnumerator HighscorePanelVisib(bool val)
    {
       
       yield return new WaitForSeconds(1.5f);
        panelHighscore.SetActive(val);
    }

    IEnumerator BackgroundLoginFacebook()
    {
        // Waiting a frame keeps the SDK call out of Start itself.
        yield return new WaitForEndOfFrame();
        FBManager.Instance.FBInit();
        yield return new WaitForEndOfFrame();

    }

    IEnumerator BackgroundLoginPlayGames()
    {
        yield return new WaitForEndOfFrame();
        GoogleController.Instance.LoginPlayGames();
        yield return new WaitForEndOfFrame();

    }

    public void TestMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
