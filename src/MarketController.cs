/*
 * Runs a kite shop where the player swipes through kites, buys them with stars and picks the
 * active one, all kept in PlayerPrefs. Ownership lives in keys "kite0", "kite1" and so on (1 means
 * owned), the chosen kite in "active" and the balance in "star". A horizontal swipe slides
 * kitesParent six units and shifts kiteIndex, and OnKiteChanged then redraws the GET or USE
 * buttons and the name and cost from KitesSingleton. Buying a kite, or opening the scene, reports
 * Play Games achievements for certain kites when the "achievements" key exists and the user is
 * signed in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class MarketController : MonoBehaviour {

    /// <summary>
    /// Position of the shown kite in KitesSingleton.instance.kiteList; it must stay a valid index
    /// of that list.
    /// </summary>
    public int kiteIndex;

    /// <summary>
    /// Bounds both swiping and first-run seeding; kiteIndex runs from 0 to maxKite - 1.
    /// </summary>
    public int maxKite = 5;

    public GameObject kitesParent;
    Vector3 startPos;
    Vector3 endPos;
    bool moving;
    [Header("UI References")]
    public GameObject GET;
    public GameObject USE;
    public Text textKiteName;
    public Text textKiteCost;
    public Text textPlayerStar;
    public Text textActive;
    public Button btnGet;
    public Button btnUse;

    // Achievement States
    Achievement achievement_unlocked_star_kite;
    Achievement achievement_unlocked_fire_kite;
    Achievement achievement_unlocked_lightning_kite;

    // Use this for initialization
    void Start () {
        // Seeds defaults only on the first run: kite0 owned and active, kite1 to kite(maxKite - 1)
        // unowned, so with maxKite 5 that is kite0 to kite4.
        if (!PlayerPrefs.HasKey("market"))
        {
            PlayerPrefs.SetInt("market", 1);
            PlayerPrefs.SetInt("kite0", 1);

            for (int i = 1; i < maxKite; i++)
            {
                PlayerPrefs.SetInt("kite" + i, 0);
            }
            PlayerPrefs.SetInt("active", 0);
        }
        // The Achievement fields are only filled here, and every use of them sits behind this same
        // key check.
        if (PlayerPrefs.HasKey("achievements"))
        {
            achievement_unlocked_star_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_STAR_KITE_ACHIEVEMENT_ID");
            achievement_unlocked_fire_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_FIRE_KITE_ACHIEVEMENT_ID");
            achievement_unlocked_lightning_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_LIGHTNING_KITE_ACHIEVEMENT_ID");

            ControlKiteAchievement();
        }

        StartCoroutine(DelayKiteChange(0.1f));
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        SwipeControl();
        // The balance is re-read every frame, so the label follows GetKite's changes without an
        // explicit refresh.
        int currentStars = PlayerPrefs.GetInt("star");
        textPlayerStar.text = "" + currentStars;
    }

    public void OnBackPressed()
    {
        SceneManager.LoadScene("Launcher");
    }

    void SwipeControl()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            endPos = Input.mousePosition;
            // Anything within 5 pixels counts as a tap and does not scroll.
            float distanceX = endPos.x - startPos.x;
            if (Mathf.Abs(distanceX) > 5)
            {

                // Dragging right shows the previous kite and dragging left the next; a press at x
                // 100 released at x 40 gives -60 and calls GoRight.
                if (distanceX > 0)
                    GoLeft();
                else
                    GoRight();
            }
        }
    }

    void GoRight()
    {
        if (kiteIndex < maxKite-1 && !moving)
        {
            Vector3 from = kitesParent.transform.position;
            // Kites sit six world units apart, so the parent's X is its starting X minus 6 times
            // kiteIndex.
            Vector3 to = from - Vector3.right * 6;
            // StartCoroutine runs SmoothMove up to its first yield at once, so moving is already
            // true before the index changes, and the labels update while the slide is still
            // animating.
            StartCoroutine(SmoothMove(from, to, 0.5f));
            kiteIndex++;
            OnKiteChanged();
        }
    }

    void GoLeft()
    {
        if (kiteIndex > 0 && !moving)
        {
            Vector3 from = kitesParent.transform.position;
            Vector3 to = from + Vector3.right * 6;
            StartCoroutine(SmoothMove(from, to, 0.5f));
            kiteIndex--;
            OnKiteChanged();
        }
    }
    void OnKiteChanged()
    {
        // A missing key counts as unowned, because PlayerPrefs.GetInt returns 0 when the key is
        // absent.
        if (PlayerPrefs.GetInt("kite" + kiteIndex) == 0)
        {
            USE.SetActive(false);
            GET.SetActive(true);
        }
        else
        {
            GET.SetActive(false);
            USE.SetActive(true);
            if(PlayerPrefs.GetInt("active") == kiteIndex)
            {
                textActive.gameObject.SetActive(true);
            }
            else
            {
                textActive.gameObject.SetActive(false);
            }
        }
        Debug.Log("Kite Index: " + kiteIndex);

        string kiteName = KitesSingleton.instance.kiteList[kiteIndex].kiteName;
        string kiteCost = "" + KitesSingleton.instance.kiteList[kiteIndex].kiteCost;
        textKiteName.text = kiteName;
        textKiteCost.text = kiteCost;
    }

    /// <summary>
    /// These parameters shadow the swipe fields of the same names; here they are the slide's own
    /// endpoints.
    /// </summary>
    IEnumerator SmoothMove(Vector3 startPos, Vector3 endPos,float time)
    {
        float passedTime = 0f;
        float maxTime = time;
        float alpha = 0f;

        moving = true;
        while (passedTime <= maxTime)
        {
            passedTime += Time.deltaTime;

            alpha = (passedTime / maxTime);

            // Sine easing starts fast and slows at the end: at 0.25 of 0.5 seconds alpha is
            // sin(pi/4), about 0.71.
            alpha = Mathf.Sin(alpha * Mathf.PI / 2);
            // On the last frame alpha can pass 1, which Vector3.Lerp clamps, and the assignment
            // after the loop snaps to the exact target.
            kitesParent.transform.position = Vector3.Lerp(startPos, endPos, alpha);
            yield return new WaitForEndOfFrame();
        }

        moving = false;
        kitesParent.transform.position = endPos;
    }
    IEnumerator DelayKiteChange(float delay)
    {
        yield return new WaitForSeconds(delay);
        OnKiteChanged();
    }

    public void GetKite()
    {
        int currentStars = PlayerPrefs.GetInt("star");
        int kiteCost = KitesSingleton.instance.kiteList[kiteIndex].kiteCost;
        // Too few stars leaves everything unchanged; 120 stars for a 100-star kite leaves 20.
        if (currentStars >= kiteCost)
        {
            int leftStars = currentStars - kiteCost;
            PlayerPrefs.SetInt("star", leftStars);
            PlayerPrefs.SetInt("kite" + kiteIndex, 1);
            OnKiteChanged();

            if (PlayerPrefs.HasKey("achievements"))
            {
                OpenKiteAchievement();
            }
        }
    }

    public void UseKite()
    {
        // Stores the index of the shown kite; OnKiteChanged only shows USE for owned kites.
        PlayerPrefs.SetInt("active", kiteIndex);
        Debug.Log("Changed kite to, " + kiteIndex);
        OnKiteChanged();
    }
    void UpdatePlayerStars()
    {
        textPlayerStar.text = "" + PlayerPrefs.GetInt("star");
    }

    // Achievements
    void ControlKiteAchievement()
    {
        // Without a signed-in user nothing is reported and the cached achievements stay as they
        // are.
        if (!Social.localUser.authenticated)
        {
            return;
        }
        int star_kite = PlayerPrefs.GetInt("kite5");
        int fire_kite = PlayerPrefs.GetInt("kite7");
        int lightning_kite = PlayerPrefs.GetInt("kite10");

        // Each owned kite's achievement is reported once, until it is unlocked.
        if (star_kite == 1)
        {
            if (!achievement_unlocked_star_kite.IsUnlocked)
            {
                Social.ReportProgress("YOUR_STAR_KITE_ACHIEVEMENT_ID", 100, (bool success) => { if (success) { Debug.Log("Achievement complated."); SoundManager.instance.PlayOpenAchievement(); } });
                // After reporting, the achievement is fetched again so later IsUnlocked checks use
                // a fresh copy.
                achievement_unlocked_star_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_STAR_KITE_ACHIEVEMENT_ID");

            }

        }
        if (fire_kite == 1)
        {
            if (!achievement_unlocked_fire_kite.IsUnlocked)
            {
                Social.ReportProgress("YOUR_FIRE_KITE_ACHIEVEMENT_ID", 100, (bool success) => { if (success) { Debug.Log("Achievement complated."); SoundManager.instance.PlayOpenAchievement(); } });
                achievement_unlocked_fire_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_FIRE_KITE_ACHIEVEMENT_ID");

            }

        }
        if (lightning_kite == 1)
        {
            if (!achievement_unlocked_lightning_kite.IsUnlocked)
            {
                Social.ReportProgress("YOUR_LIGHTNING_KITE_ACHIEVEMENT_ID", 100, (bool success) => { if (success) { Debug.Log("Achievement complated."); SoundManager.instance.PlayOpenAchievement(); } });
                achievement_unlocked_lightning_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_LIGHTNING_KITE_ACHIEVEMENT_ID");

            }

        }
    }

    void OpenKiteAchievement()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        // Only the kite just bought is checked, against the same indexes 5, 7 and 10 that
        // ControlKiteAchievement reads.
        if(kiteIndex == 5)
        {
            if (!achievement_unlocked_star_kite.IsUnlocked)
            {
                Social.ReportProgress("YOUR_STAR_KITE_ACHIEVEMENT_ID", 100, (bool success) => { if (success) { Debug.Log("Achievement complated."); SoundManager.instance.PlayOpenAchievement(); } });
                achievement_unlocked_star_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_STAR_KITE_ACHIEVEMENT_ID");

            }

        }else if(kiteIndex == 7)
        {
            if (!achievement_unlocked_fire_kite.IsUnlocked)
            {
                Social.ReportProgress("YOUR_FIRE_KITE_ACHIEVEMENT_ID", 100, (bool success) => { if (success) { Debug.Log("Achievement complated."); SoundManager.instance.PlayOpenAchievement(); } });
                achievement_unlocked_fire_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_FIRE_KITE_ACHIEVEMENT_ID");

            }

        }else if(kiteIndex == 10)
        {
            if (!achievement_unlocked_lightning_kite.IsUnlocked)
            {
                Social.ReportProgress("YOUR_LIGHTNING_KITE_ACHIEVEMENT_ID", 100, (bool success) => { if (success) { Debug.Log("Achievement complated."); SoundManager.instance.PlayOpenAchievement(); } });
                achievement_unlocked_lightning_kite = PlayGamesPlatform.Instance.GetAchievement("YOUR_LIGHTNING_KITE_ACHIEVEMENT_ID");

            }

        }
    }
}
