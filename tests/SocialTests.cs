/*
 * Checks Facebook and Play Games sign-in through the FB and PlayGamesPlatform APIs, then reads
 * back the scores, achievements and progress they received. PostedBefore seeds another user's
 * score by signing that user in, posting and signing out, so a later user sees it as a friend.
 * Scenes are driven by Run commands and frame steps. Rows reads a rendered list back as name and
 * score strings for comparison.
 */
using System.Collections.Generic;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>
    /// Each child row under the named Canvas list becomes its Name text, a space and its Score
    /// text, in sibling order. An empty list yields an empty result.
    /// </summary>
    static List<string> Rows(string list)
    {
        List<string> rows = new List<string>();
        foreach (Transform row in At("Canvas/" + list))
            rows.Add(row.Find("Name").GetComponent<UnityEngine.UI.Text>().text + " " + row.Find("Score").GetComponent<UnityEngine.UI.Text>().text);
        return rows;
    }

    // Another player of the app, who posted a score earlier.
    static void PostedBefore(string id, string name, int score)
    {
        FB.StandInUserId = id;
        FB.StandInUserName = name;
        // Signing out after the POST leaves the scene under test to sign in as the next user.
        FB.Init();
        FB.LogInWithReadPermissions();
        FB.API("me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", "" + score } });
        FB.LogOut();
    }

    [Fact]
    public void FacebookSignInPostsTheScoreAndBothListsShowEachPlayer()
    {
        PostedBefore("2002", "Friend", 99);
        FB.StandInUserId = "1001";
        FB.StandInUserName = "Player";
        Host.LoadScene("Launcher");
        Run("click FBManager.FBInit");
        // FBInit is expected to record the sign-in as log_facebook = 1, and Logout later returns
        // it to 0.
        Assert.Equal(1, PlayerPrefs.GetInt("log_facebook"));
        Run("click LauncherManager.OnPlay");
        Frames(1);
        PlayerPrefs.SetInt("tutorial", 1);
        Frames(Seconds(3f));
        CrashToGameOver();
        int score = PlayerPrefs.GetInt("highscore");

        Run("scene Friends");
        Frames(3);
        // Both lists show the seeded friend with 99 first, then the player with the score just
        // posted. The score list must match the friend list row for row.
        Assert.Equal(new[] { "Friend Score: 99", "Player Score: " + score }, Rows("FriendList"));
        Assert.Equal(Rows("FriendList"), Rows("ScoreList"));

        // Output captures what is logged during the three clicks. The share reply starts with the
        // player id 1001 and an underscore.
        string log = Output(() => Run("click FBScript.Share", "click FBScript.Invite", "click FacebookListController.Share"));
        Assert.Contains("Shared: 1001_", log);
        Assert.DoesNotContain("ShareLink Error", log);
        Assert.Contains("Invited: ", log);
        Run("click FBScript.Logout");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal(0, PlayerPrefs.GetInt("log_facebook"));
        Run("click FBScript.Back");
        Frames(1);
        Assert.Equal("Launcher", Host.SceneName);
    }

    [Fact]
    public void FriendsListRetriesAfterAnErrorThenPostsTheSavedBest()
    {
        PostedBefore("1001", "Friend", 30);
        FB.StandInUserId = "2002";
        FB.StandInUserName = "Player";
        PlayerPrefs.SetInt("highscore", 12);
        Host.LoadScene("Friends");
        // Without a login, the first frames fail: both lists stay empty and an Error line is
        // logged.
        string log = Output(() => Frames(5));
        Assert.Empty(Rows("FriendList"));
        Assert.Empty(Rows("ScoreList"));
        Assert.Contains("Error: ", log);

        // Logging in without reloading the scene fills the list within five frames, so the scene
        // retries. The list holds only the other user, and the saved highscore 12 is posted under
        // id 2002.
        FB.LogInWithReadPermissions();
        Frames(5);
        Assert.Equal(new[] { "Friend Score: 30" }, Rows("FriendList"));
        FB.API("app/scores", HttpMethod.GET, result => Assert.Contains("{\"score\":12,\"user\":{\"id\":\"2002\"", result.RawResult));
    }

    [Fact]
    public void PlayGamesSignInShowsItsButtonsAndTakesTheScoreAndSurvival()
    {
        Host.LoadScene("Launcher");
        Frames(1);
        SocialController social = Find<SocialController>();
        Assert.True(social.PlayGamesButton.activeSelf && social.Leaderboard.activeSelf && social.ConnectWith.activeSelf);
        Run("click GoogleController.LoginPlayGames");
        Assert.Equal(1, PlayerPrefs.GetInt("log_playgames"));
        Assert.True(Social.localUser.authenticated);

        Run("click LauncherManager.OnPlay");
        Frames(1);
        PlayerPrefs.SetInt("tutorial", 1);
        // Just over 61 seconds of play unlocks the first survival achievement before the crash.
        // The leaderboard then holds the same value as highscore.
        Frames(Seconds(61.1f));
        Assert.True(PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_SURVIVAL_I_ID").IsUnlocked);
        CrashToGameOver();
        Assert.Equal(PlayerPrefs.GetInt("highscore"), PlayGamesPlatform.Instance.Scores["YOUR_LEADERBOARD_ID"]);
    }

    [Fact]
    public void AchievementsUnlockTierByTierAndLifetimeCountsReportProgress()
    {
        // Before Play Games sign-in, a destroy changes neither the lifetime count nor any
        // progress.
        PlayerManager player = StartRound();
        player.OnBlockDestroyed();
        Assert.Equal(0, PlayerPrefs.GetInt("total_block_destroy"));
        Assert.Empty(PlayGamesPlatform.Instance.Progress);

        // After sign-in the stored count reaches 101, while 500-block progress reads 100 × 100 /
        // 500 = 20 percent. The first destroy tier is complete and the second is not yet reported.
        PlayGamesPlatform.Activate().localUser.Authenticate(null);
        for (int i = 0; i < 101; i++)
            player.OnBlockDestroyed();
        player.OnHunterDestroyed();
        player.OnHunterDestroyed();
        Frames(1);
        Dictionary<string, double> progress = PlayGamesPlatform.Instance.Progress;
        Assert.Equal(101, PlayerPrefs.GetInt("total_block_destroy"));
        Assert.Equal(100 * 100.0 / 500, progress["ACHIEVEMENT_500_BLOCKS_ID"], 3);
        Assert.Equal(2, PlayerPrefs.GetInt("total_hunter_destroy"));
        Assert.Equal(10.0, progress["ACHIEVEMENT_10_FALCONS_ID"], 3);
        Assert.Equal(100.0, progress["ACHIEVEMENT_BLOCK_DESTROY_I_ID"]);
        Assert.False(progress.ContainsKey("ACHIEVEMENT_BLOCK_DESTROY_II_ID"));

        // With the saved count raised to 500, two destroys complete the 500-block achievement and
        // set 1000-block progress to 50.1, which fits 501 of 1000.
        PlayerPrefs.SetInt("total_block_destroy", 500);
        player.OnBlockDestroyed();
        player.OnBlockDestroyed();
        Assert.Equal(100.0, progress["ACHIEVEMENT_500_BLOCKS_ID"]);
        Assert.Equal(50.1, progress["ACHIEVEMENT_1000_BLOCKS_ID"], 3);

        Frames(Seconds(181f));
        Assert.Equal(100.0, progress["ACHIEVEMENT_SURVIVAL_II_ID"]);
        Assert.False(progress.ContainsKey("ACHIEVEMENT_SURVIVAL_III_ID"));
        for (int i = 0; i < 100; i++)
            player.OnBlockDestroyed();
        Frames(1);
        Assert.Equal(100.0, progress["ACHIEVEMENT_BLOCK_DESTROY_II_ID"]);
    }
}
