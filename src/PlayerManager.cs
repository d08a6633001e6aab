/*
 * Tracks one run's player stats (blocks destroyed, seconds survived, stars), shows them on the HUD
 * and reports Google Play Games achievements from them. Start finds the HUD text fields, restores
 * the star count and tutorial flag from PlayerPrefs, sets up the lifetime achievement counters and
 * caches one Achievement object per tier. Each frame, Update copies the GameManager state into
 * bGameOver and bPause and refreshes the HUD. While play is running, it also advances the clock
 * and checks the per-run survival and block tiers. Other components drive scoring by calling
 * OnBlockDestroyed, OnHunterDestroyed and ComboReset, which feed the combo animation, star rewards
 * and the lifetime counters kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class PlayerManager : MonoBehaviour {

    /// <summary>
    /// Per-run total shown in the HUD. A block adds 1 and a hunter adds 5, and both count even
    /// while heading.
    /// </summary>
    public int destroyedBlocks;
    /// <summary>
    /// Whole seconds survived, floored from the time accumulator and checked against the survival
    /// tiers.
    /// </summary>
    public int timePassed;
    /// <summary>
    /// Copy of the "star" PlayerPrefs value, which StarCountChanged keeps in step.
    /// </summary>
    public int countOfStar;

    /// <summary>
    /// Both flags are overwritten by CheckGameState on every non-tutorial frame, so setting them
    /// from outside lasts only until the next Update.
    /// </summary>
    public bool bGameOver;
    public bool bPause;

    [Header("UI References")]
    public Text textBlock;
    public Text textTime;
    public Text textScore;

    /// <summary>
    /// Unrounded seconds added up by ManageTime; it advances only while the run is neither over nor
    /// paused.
    /// </summary>
    float time;
    PlayerController controller;
    Animator comboAnimator;
    /// <summary>
    /// Current combo length. It grows with each block destroyed while not heading and goes back to
    /// 0 only through ComboReset.
    /// </summary>
    int comboVal;
    int hunterDestroyed;

    /// <summary>
    /// Lifetime block targets for the three all-time tiers, used as the denominators of the
    /// percentage sent to Social.ReportProgress.
    /// </summary>
    float total_block_dest_limit_i = 500;
    float total_block_dest_limit_ii = 1000;
    float total_block_dest_limit_iii = 3000;

    /// <summary>
    /// Lifetime hunter targets for the three all-time hunter tiers, used the same way as the block
    /// targets.
    /// </summary>
    float total_falcon_dest_limit_i = 10;
    float total_falcon_dest_limit_ii = 30;
    float total_falcon_dest_limit_iii = 50;

    /// <summary>
    /// Cached Achievement handles, fetched in Start and fetched again after each report; their
    /// IsUnlocked decides which tier is tested next.
    /// </summary>
    Achievement achievement_survival_i;
    Achievement achievement_survival_ii;
    Achievement achievement_survival_iii;

    Achievement achievement_block_destroy_i;
    Achievement achievement_block_destroy_ii;
    Achievement achievement_block_destroy_iii;

    Achievement achievement_500_blocks;
    Achievement achievement_1000_blocks;
    Achievement achievement_3000_blocks;

    Achievement achievement_10_falcons;
    Achievement achievement_30_falcons;
    Achievement achievement_50_falcons;

    /// <summary>
    /// Must run before Update reads textBlock, textTime and the achievement handles; it also puts
    /// GameManager into the Playin state.
    /// </summary>
    void Start()
    {
        GameManager.instance.ChangeGameState(GameManager.GameState.Playin);
        // Found by hierarchy path, so the HUD object must contain a child named Combo that carries
        // an Animator.
        comboAnimator = GameObject.Find("HUD").transform.FindChild("Combo").GetComponent<Animator>();
        controller = GetComponent<PlayerController>();

        //if no textblock reference, find it in the HUD
        if (textBlock == null)
        {
            // This path lookup runs only when the field was not set in the Inspector, and needs
            // GUI/BlockWindow/TextBlock under the HUD.
            textBlock = GameObject.Find("HUD").transform.FindChild("GUI").FindChild("BlockWindow").FindChild("TextBlock").GetComponent<Text>();
            textBlock.text = "0";
        }
        //if no texttime reference, find it in the HUD
        if (textTime == null)
        {
            textTime = GameObject.Find("HUD").transform.FindChild("GUI").FindChild("TimeWindow").FindChild("TextTime").GetComponent<Text>();
            textTime.text = "0";
        }

        // A stored value is shown through StarCountChanged, which also plays the star collect
        // animation at scene start. On a first run, 0 is written to prefs before being shown.
        if (PlayerPrefs.HasKey("star"))
            StarCountChanged(PlayerPrefs.GetInt("star"));
        else
        {
            PlayerPrefs.SetInt("star",0);
            countOfStar = 0;
            StarCountChanged(countOfStar);
        }

        // A missing key counts as a first run: tutorial mode turns on and the key is created as 0.
        // After that, only a stored 0 keeps the tutorial on, and any other value turns it off.
        if (!PlayerPrefs.HasKey("tutorial"))
        {
            PlayerPrefs.SetInt("tutorial",0);
            GameManager.instance.bTutorial = true;
        }
        else
        {
            if (PlayerPrefs.GetInt("tutorial") == 0)
            {
                GameManager.instance.bTutorial = true;
            }
            else
            {
                GameManager.instance.bTutorial = false;
            }
        }

        // Sets up the lifetime counters before any all-time achievement check reads them.
        InitAchievementPrefs();

        // Handles are fetched by id from the Play Games platform, and the same id strings are
        // later passed to Social.ReportProgress.
        achievement_survival_i = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_SURVIVAL_I_ID");
        achievement_survival_ii = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_SURVIVAL_II_ID");
        achievement_survival_iii = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_SURVIVAL_III_ID");

        achievement_block_destroy_i = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_BLOCK_DESTROY_I_ID");
        achievement_block_destroy_ii = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_BLOCK_DESTROY_II_ID");
        achievement_block_destroy_iii = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_BLOCK_DESTROY_III_ID");

        achievement_500_blocks = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_500_BLOCKS_ID");
        achievement_1000_blocks = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_1000_BLOCKS_ID");
        achievement_3000_blocks = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_3000_BLOCKS_ID");

        achievement_10_falcons = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_10_FALCONS_ID");
        achievement_30_falcons = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_30_FALCONS_ID");
        achievement_50_falcons = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_50_FALCONS_ID");

    }

    void Update()
    {
        // Escape is checked before the tutorial guard, so it loads the Launcher scene even during
        // the tutorial.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //if its pressed, load launcher
            SceneManager.LoadScene("Launcher");
        }

        // While the tutorial runs, the state check, HUD refresh, clock and achievement checks are
        // all skipped, so the timer stays at 0.
        if (GameManager.instance.bTutorial)
        {
            return;
        }
        // The state flags are refreshed first so that this frame's clock and achievement gate use
        // the current GameManager state.
        CheckGameState();
        UpdateUI();

        if (!bGameOver && !bPause)
        {
            ManageTime();
            AchievementsControl();
        }

        ScoreCalculate();
    }
    void ManageTime()
    {
        time += Time.deltaTime;
        // Example: time 61.7 gives timePassed 61, which already passes the over-60 survival check.
        timePassed = Mathf.FloorToInt(time);
    }

    /// <summary>
    /// Every call adds 5 to the run total. The lifetime hunter counter moves only when not heading
    /// and the achievements key exists, and the combo is left unchanged.
    /// </summary>
    public void OnHunterDestroyed()
    {
        int destBlock = 5;
        destroyedBlocks += destBlock;
        hunterDestroyed++;
        if (!controller.bHeading)
        {
            if (PlayerPrefs.HasKey("achievements"))
            {
                HunterBlockDestroyAllTheTimeAchievement();
            }
        }
    }

    /// <summary>
    /// Each block adds 1 to the run total; only when not heading does it also grow the combo and
    /// feed the lifetime block achievement.
    /// </summary>
    public void OnBlockDestroyed()
    {
        destroyedBlocks++;
        
        if (!controller.bHeading)
        {
            comboVal++;
            ComboControl(comboVal);
            if (PlayerPrefs.HasKey("achievements"))
            {
                //block destroy all the time
                BlockDestroyAllTheTimeAchievement();
            }
        }
    }

    void CheckGameState()
    {
        if (GameManager.instance.gameState == GameManager.GameState.GameOver)
            bGameOver = true;
        else
            bGameOver = false;

        if (GameManager.instance.gameState == GameManager.GameState.Pause)
            bPause = true;
        else
            bPause = false;
    }

    /// <summary>
    /// Public so other components can force a refresh; Update also calls it on every non-tutorial
    /// frame, including paused or finished runs.
    /// </summary>
    public void UpdateUI()
    {
        textBlock.text = destroyedBlocks.ToString();
        textTime.text = timePassed.ToString();
    }

    void ScoreCalculate()
    {
    }

    /// <summary>
    /// Fires only on exact values: 10 shows Combo, 20 shows Amazing, and each multiple of 10 from
    /// 30 up shows Perfect and awards one star. For example, a combo of 40 adds a star, while 35
    /// does nothing.
    /// </summary>
    void ComboControl(int value)
    {
        if (value == 10)
        {
            comboAnimator.SetTrigger("ShowCombo");
            SoundManager.instance.PlayCombo();
        }
        else if (value == 20)
        {
            comboAnimator.SetTrigger("ShowAmazing");
            SoundManager.instance.PlayCombo();
        }
        else if (value >= 30)
        {
            if(value % 10 == 0)
            {
                comboAnimator.SetTrigger("ShowPerfect");
                SoundManager.instance.PlayCombo();

                StarCountChanged(countOfStar+1);
            }
        }
    }

    public void ComboReset()
    {
        comboVal = 0;
    }

    /// <summary>
    /// Writes the count to PlayerPrefs and then displays the stored value, so the HUD and prefs
    /// match. Each call also plays the collect animation and schedules its reset.
    /// </summary>
    public void StarCountChanged(int newCount)
    {
        countOfStar = newCount;
        PlayerPrefs.SetInt("star",newCount);
        GameObject.Find("HUD").transform.FindChild("GUI").FindChild("Star").FindChild("Image").GetComponent<Animator>().SetTrigger("StarCollect");
        GameObject.Find("HUD").transform.FindChild("GUI").FindChild("Star").FindChild("StarCount").GetComponent<Text>().text = "" + PlayerPrefs.GetInt("star");
        StartCoroutine(AnimatorReset());
    }
    /// <summary>
    /// One second later it sets the Reset trigger on the same star Animator; overlapping calls each
    /// start their own coroutine.
    /// </summary>
    IEnumerator AnimatorReset()
    {
        yield return new WaitForSeconds(1f);
        GameObject.Find("HUD").transform.FindChild("GUI").FindChild("Star").FindChild("Image").GetComponent<Animator>().SetTrigger("Reset");
    }

    /// <summary>
    /// Runs only while the "achievements" key is missing. That key's presence is what
    /// OnBlockDestroyed and OnHunterDestroyed check before touching the lifetime counters.
    /// </summary>
    void InitAchievementPrefs()
    {
        if (!PlayerPrefs.HasKey("achievements"))
        {
            PlayerPrefs.SetString("achievements","on");
            PlayerPrefs.SetInt("total_block_destroy",0);
            PlayerPrefs.SetInt("total_hunter_destroy",0);
        }
    }

    /// <summary>
    /// The per-run tiers need a signed-in user, and this is called only while playing, so paused or
    /// finished runs report nothing.
    /// </summary>
    void AchievementsControl()
    {
        if (!Social.localUser.authenticated)
        {
            //if nobody login, dont post achivement
            return;
        }
        SurvivalOneGameAchievement();
        BlockDestroyOneGameAchievement();
    }

    void SurvivalOneGameAchievement()
    {
        if (!Social.localUser.authenticated)
        {
            //if nobody login, dont post achivement
            return;
        }
        //achievement_survival_i
        if (!achievement_survival_i.IsUnlocked)
        {
            if (timePassed > 60)
            {
                // Reports 100 percent, which unlocks the achievement; the callback only logs and
                // plays the achievement sound on success.
                Social.ReportProgress("ACHIEVEMENT_SURVIVAL_I_ID", 100, (bool success) => {
                    if(success){
                        Debug.Log("Achievement complated.");
                        SoundManager.instance.PlayOpenAchievement();
                    }
                });
                // Replaces the cached handle with a fresh lookup of the same id, so later frames
                // read its updated IsUnlocked.
                achievement_survival_i = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_SURVIVAL_I_ID");
            }
        }
        else if (!achievement_survival_ii.IsUnlocked)
        {
            if (timePassed > 180)
            {
                Social.ReportProgress("ACHIEVEMENT_SURVIVAL_II_ID", 100, (bool success) => {
                    if(success){
                        Debug.Log("Achievement complated.");
                        SoundManager.instance.PlayOpenAchievement();
                    }
                });
                achievement_survival_ii = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_SURVIVAL_II_ID");
            }
        }
        else if (!achievement_survival_iii.IsUnlocked)
        {
            if (timePassed > 300)
            {
                Social.ReportProgress("ACHIEVEMENT_SURVIVAL_III_ID", 100, (bool success) => {
                    if(success){
                        Debug.Log("Achievement complated.");
                        SoundManager.instance.PlayOpenAchievement();
                    }
                });
                achievement_survival_iii = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_SURVIVAL_III_ID");
            }
        }

    }

    void BlockDestroyOneGameAchievement()
    {
        if (!Social.localUser.authenticated)
        {
            //if nobody login, dont post achivement
            return;
        }
        //achievement_block_destroy_i
        if (!achievement_block_destroy_i.IsUnlocked)
        {
            if (destroyedBlocks > 100)
            {
                Social.ReportProgress("ACHIEVEMENT_BLOCK_DESTROY_I_ID", 100, (bool success) => {
                    if(success){
                        Debug.Log("Achievement complated.");
                        SoundManager.instance.PlayOpenAchievement();
                    }
                });
                achievement_block_destroy_i = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_BLOCK_DESTROY_I_ID");
            }
        }
        else if (!achievement_block_destroy_ii.IsUnlocked)
        {
            if (destroyedBlocks > 200)
            {
                Social.ReportProgress("ACHIEVEMENT_BLOCK_DESTROY_II_ID", 100, (bool success) => {
                    if(success){
                        Debug.Log("Achievement complated.");
                        SoundManager.instance.PlayOpenAchievement();
                    }
                });
                achievement_block_destroy_ii = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_BLOCK_DESTROY_II_ID");
            }
        }
        else if (!achievement_block_destroy_iii.IsUnlocked)
        {
            if (destroyedBlocks > 300)
            {
                Social.ReportProgress("ACHIEVEMENT_BLOCK_DESTROY_III_ID", 100, (bool success) => {
                    if(success){
                        Debug.Log("Achievement complated.");
                        SoundManager.instance.PlayOpenAchievement();
                    }
                });
                achievement_block_destroy_iii = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_BLOCK_DESTROY_III_ID");
            }
        }

    }

    /// <summary>
    /// Progress is the percent of a lifetime target, total_block_destroy * 100 / limit, clamped to
    /// 0..100; for example, 250 stored blocks against 500 reports 50. Only the lowest locked tier
    /// receives the report, and the counter rises by 1 afterwards.
    /// </summary>
    void BlockDestroyAllTheTimeAchievement()
    {
        if (!Social.localUser.authenticated)
        {
            //if nobody login, dont post achivement
            return;
        }

        // Read before the increment, so each report carries the count as it stood before this
        // block.
        int total_block_destroy = PlayerPrefs.GetInt("total_block_destroy");

        //achievement_500_blocks
        if (!achievement_500_blocks.IsUnlocked)
        {
            //increase 1 in prefs, and report achievement progress
            Social.ReportProgress("ACHIEVEMENT_500_BLOCKS_ID", Mathf.Clamp(total_block_destroy * 100f / total_block_dest_limit_i,0,100), (bool success) => {
                if(success){
                    Debug.Log("Achievement complated.");
                    SoundManager.instance.PlayOpenAchievement();
                }
            });
            achievement_500_blocks = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_500_BLOCKS_ID");

            // The stored total advances only while a tier is still locked and the user is signed
            // in, so blocks destroyed while signed out are not counted.
            PlayerPrefs.SetInt("total_block_destroy",total_block_destroy+1);
        }
        else if (!achievement_1000_blocks.IsUnlocked)
        {
            Social.ReportProgress("ACHIEVEMENT_1000_BLOCKS_ID", Mathf.Clamp(total_block_destroy * 100f / total_block_dest_limit_ii,0,100), (bool success) => {
                if(success){
                    Debug.Log("Achievement complated.");
                    SoundManager.instance.PlayOpenAchievement();
                }
            });
            achievement_1000_blocks = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_1000_BLOCKS_ID");

            PlayerPrefs.SetInt("total_block_destroy",total_block_destroy+1);
        }
        else if (!achievement_3000_blocks.IsUnlocked)
        {
            Social.ReportProgress("ACHIEVEMENT_3000_BLOCKS_ID", Mathf.Clamp(total_block_destroy * 100f / total_block_dest_limit_iii,0,100), (bool success) => {
                if(success){
                    Debug.Log("Achievement complated.");
                    SoundManager.instance.PlayOpenAchievement();
                }
            });
            achievement_3000_blocks = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_3000_BLOCKS_ID");

            PlayerPrefs.SetInt("total_block_destroy",total_block_destroy+1);
        }
    }

    /// <summary>
    /// Mirrors the block version, using the hunter counter and targets of 10, 30 and 50; for
    /// example, 5 stored hunters against 10 reports 50 percent.
    /// </summary>
    void HunterBlockDestroyAllTheTimeAchievement()
    {
        if (!Social.localUser.authenticated)
        {
            //if nobody login, dont post achivement
            return;
        }

        int total_hunter_destroy = PlayerPrefs.GetInt("total_hunter_destroy");

        //achievement_10_falcons
        if (!achievement_10_falcons.IsUnlocked)
        {
            //increase 1 in prefs, and report achievement progress
            Social.ReportProgress("ACHIEVEMENT_10_FALCONS_ID", Mathf.Clamp(total_hunter_destroy * 100f/total_falcon_dest_limit_i,0,100), (bool success) => {
                if(success){
                    Debug.Log("Achievement complated.");
                    SoundManager.instance.PlayOpenAchievement();
                }
            });
            achievement_10_falcons = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_10_FALCONS_ID");

            // The increment comes after the report. For example, starting from 0, the tenth call
            // reports 90 and stores 10, and the eleventh reports 100.
            PlayerPrefs.SetInt("total_hunter_destroy",total_hunter_destroy+1);
        }
        else if (!achievement_30_falcons.IsUnlocked)
        {
            Social.ReportProgress("ACHIEVEMENT_30_FALCONS_ID", Mathf.Clamp(total_hunter_destroy * 100f/total_falcon_dest_limit_ii,0,100), (bool success) => {
                if(success){
                    Debug.Log("Achievement complated.");
                    SoundManager.instance.PlayOpenAchievement();
                }
            });
            achievement_30_falcons = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_30_FALCONS_ID");

            PlayerPrefs.SetInt("total_hunter_destroy",total_hunter_destroy+1);
        }
        else if (!achievement_50_falcons.IsUnlocked)
        {
            Social.ReportProgress("ACHIEVEMENT_50_FALCONS_ID", Mathf.Clamp(total_hunter_destroy * 100f/total_falcon_dest_limit_iii,0,100), (bool success) => {
                if(success){
                    Debug.Log("Achievement complated.");
                    SoundManager.instance.PlayOpenAchievement();
                }
            });
            achievement_50_falcons = PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_50_FALCONS_ID");

            PlayerPrefs.SetInt("total_hunter_destroy",total_hunter_destroy+1);
        }
    }

}
