/*
 * Shows a loading screen while the "Playing" scene loads in the background. PlayGame starts two
 * coroutines that share fakeBar and the bar images: load() advances the bars on a timer, while
 * LoadLevelWithRealProgress starts the asynchronous load a second later with activation held back.
 * When the load is ready, it pushes fakeBar past 1 to end the timed loop, lights every bar and
 * lets the scene activate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    AsyncOperation ao;
    public GameObject loadingScreenBG;
    public Image[] right;
    /// <summary>
    /// left is indexed with right's index, so it needs at least as many entries as right.
    /// </summary>
    public Image[] left;


    public void PlayGame()
    {
        loadingScreenBG.SetActive(true);

        StartCoroutine(load());
        StartCoroutine(LoadLevelWithRealProgress());
    }

    IEnumerator LoadLevelWithRealProgress()
    {
        yield return new WaitForSeconds(1.0f);
        ao = SceneManager.LoadSceneAsync("Playing");
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {

            // While allowSceneActivation is false, Unity holds progress at 0.9 and isDone stays
            // false, so this check is what ends the loop.
            if (ao.progress >= 0.9f)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }
        fakeBar = 10.0f;
        // 10 gives 10 / (1/7) + 1 = 71 lit bars, so every bar lights, and load() leaves its loop
        // on its next check.
        int adet = (int)(fakeBar / (1.0f/ 7.0f)) + 1;
        for (int i = 0; i < right.Length; i++)
        {
            if (i < adet)
            {

                right[i].color = Color.cyan;
                left[i].color = Color.cyan;
            }
            else
            {
                right[i].color = Color.white;
                left[i].color = Color.white;
            }
        }
        yield return new WaitForSeconds(0.1f);
        ao.allowSceneActivation = true;
    }

    public bool bfakeBar;
    float fakeBar;


    IEnumerator load()
    {
        fakeBar = 0;
        while (fakeBar < 1.0f)
        {
            // Lit bars are the whole sevenths of progress plus one, so fakeBar 0.3 gives (int)2.1
            // + 1 = 3, and one bar is lit even at zero.
            int adet = (int)(fakeBar / (1.0f / 7.0f))+1;



            for (int i = 0; i < right.Length; i++)
            {
                if (i < adet)
                {

                    right[i].color = Color.cyan;
                    left[i].color = Color.cyan;
                }
                else
                {
                    right[i].color = Color.white;
                    left[i].color = Color.white;
                }
            }
            // At 0.2 per second the timed bar fills in about five seconds unless the real load
            // finishes first.
            fakeBar += Time.deltaTime * 0.2f;
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

    IEnumerator LoadLevelWithFakeProgress()
    {
        yield return new WaitForSeconds(1.0f);
        fakeBar = 0;
        while (fakeBar < 1.0f)
        {
            int adet = (int)(fakeBar / (1.0f / 7.0f))+1;



            for (int i = 0; i < right.Length; i++)
            {
                if (i < adet)
                {

                    // Lit bars shade from cyan toward green by position, so bar 0 is 1/7 of the
                    // way and bar 6 is fully green.
                    right[i].color = Color.Lerp(Color.cyan, Color.green, ((i + 1) / 7.0f));
                    left[i].color = Color.Lerp(Color.cyan, Color.green, ((i + 1) / 7.0f));
                }
                else
                {
                    right[i].color = Color.white;
                    left[i].color = Color.white;
                }
            }
            // At 3 per second the bars fill in about a third of a second, and then LoadScene runs
            // synchronously.
            fakeBar += Time.deltaTime * 3;
            yield return new WaitForEndOfFrame();
        }
        yield return null;
        SceneManager.LoadScene("Playing");
    }
}
