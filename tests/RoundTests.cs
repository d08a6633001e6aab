/*
 * Plays whole rounds in the Playing scene and checks the tutorial, the spawning and falling of
 * blocks, stars and bonuses, pointer control, scoring and the saved best, game over, interstitial
 * ads, pause, the background colour cycle and sound. Tests start from StartRound, with the
 * tutorial marked done, except the tutorial test, which loads Playing itself; they then alternate
 * frames with "hit", "crash", "touch" and "click" commands and read tag counts, HUD texts, saved
 * preferences and console output. Many checks bracket an event between two nearby times to pin
 * when it happens.
 */
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void TutorialHoldsSpawningUntilItsBlocksAreGone()
    {
        Host.LoadScene("Playing");
        Frames(Seconds(2f));
        // With no saved "tutorial" flag the round opens in tutorial mode, showing the hand and
        // exactly three blocks.
        Assert.True(GameManager.instance.bTutorial);
        Assert.True(GameManager.instance.Hand.activeSelf);
        Assert.Equal(3, Count("Block"));

        Run("hit Block", "hit Block", "hit Block");
        // Destroying all three ends the tutorial within two frames, saves the flag as 1 and hides
        // its hints, and ordinary spawning brings blocks within the next 2 s.
        Frames(2);
        Assert.False(GameManager.instance.bTutorial);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        Assert.False(GameManager.instance.Hand.activeSelf || GameManager.instance.Tutorial.gameObject.activeSelf);
        Frames(Seconds(2f));
        Assert.True(Count("Block") > 0);

        Host.LoadScene("Playing");
        Frames(2);
        Assert.False(GameManager.instance.bTutorial || GameManager.instance.TutorialBlocks.activeSelf);

        Host.LoadScene("Launcher");
        Run("click LauncherManager.OnTutorial");
        Frames(2);
        Assert.True(GameManager.instance.bTutorial && GameManager.instance.TutorialBlocks.activeSelf);
    }

    [Fact]
    public void RoundSpawnsFallingBlocksTheKiteFollowsThePointerAndHitsCount()
    {
        PlayerManager player = StartRound();
        Frames(Seconds(3.5f));
        Transform block = GameObject.FindGameObjectsWithTag("Block")[0].transform;
        Color color = block.GetComponent<Block>().color;
        Assert.Equal(color, block.GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.True(color.a == 1f && color.r >= 0x86 / 255f && color.g >= 0x86 / 255f && color.b >= 0x86 / 255f);
        float y = block.position.y;
        Frames(10);
        Assert.True(block.position.y < y);

        // Worked: x 810 on a 1080-wide screen gives 810/1080 times 2 minus 1 = 0.5, times size 5
        // times 1080/1920 = 1.40625, as for a camera centred on x 0. The pointer's world y would
        // be -0.3125 (900/1920 times 2 minus 1 = -0.0625, times 5), yet the kite stays at y 0, so
        // only x follows, and after the lift pointer moves no longer steer it.
        Run("touch 810 900");
        Frames(1);
        Assert.Equal(1.40625f, player.transform.position.x, 3);
        Assert.Equal(0f, player.transform.position.y);
        Run("lift", "move 100 900");
        Frames(1);
        Assert.Equal(1.40625f, player.transform.position.x, 3);

        bool hunter = GameObject.FindGameObjectsWithTag("Block")[0].GetComponent<Block>().blockType == Block.BlockType.Hunter;
        Run("hit Block");
        Frames(1);
        // A hunter counts 5 in the block window and any other block 1; the clock shows whole
        // seconds, so "3" just after 3.5 s.
        Assert.Equal(hunter ? "5" : "1", Text("HUD/GUI/BlockWindow/TextBlock"));
        Assert.Equal("3", Text("HUD/GUI/TimeWindow/TextTime"));
    }

    [Fact]
    public void BonusesAndStarsFallAndGoAndAStarHitIsSaved()
    {
        StartRound();
        Frames(Seconds(10.1f));
        Assert.Equal(1, Count("Star"));
        Assert.Equal(0, Count("Bonus"));
        Transform star = GameObject.FindGameObjectsWithTag("Star")[0].transform;
        float y = star.position.y;
        Frames(Seconds(5f));
        // Worked: the star falls 15 units in 5 s, 3 units a second, checked to one decimal.
        Assert.Equal(y - 15f, star.position.y, 1);
        Assert.Equal(1, Count("Bonus"));

        Frames(Seconds(10f));
        Assert.Equal(1, Count("Star"));
        Run("hit Star");
        Assert.Equal(0, Count("Star"));
        // A star hit removes the star at once, saves the total under "star" and shows it in the
        // HUD.
        Assert.Equal(1, PlayerPrefs.GetInt("star"));
        Assert.Equal("1", Text("HUD/GUI/Star/StarCount"));

        Run("hit Bonus");
        Assert.Equal(0, Count("Bonus"));
        Assert.Equal("skillPickup", Find<SoundManager>().GetComponent<AudioSource>().oneShots[^1].name);
    }

    [Fact]
    public void BonusesComeEveryFifteenSecondsEachLaterGap0Point2sLonger()
    {
        StartRound();
        Frames(Seconds(15.1f));
        Assert.Equal(1, Count("Bonus"));
        Run("hit Bonus");
        Frames(Seconds(15f));
        Assert.Equal(1, Count("Bonus"));
        Run("hit Bonus");
        Frames(Seconds(15f));
        // The third bonus is absent at 45.1 s but present by 45.3 s, later than the first two,
        // which were in place by 15.1 s and 30.1 s.
        Assert.Equal(0, Count("Bonus"));
        Frames(Seconds(0.2f));
        Assert.Equal(1, Count("Bonus"));
    }

    [Fact]
    public void GameOverShowsTheResultSavesTheBestAndPlayAgainGivesANewKite()
    {
        PlayerManager player = StartRound();
        Frames(Seconds(4f));
        Run("hit Block");
        // Time and blocks are read before the crash, and the panel, which appears 0.9 to 1.1 s
        // later, shows that same time, so the clock stops at the crash.
        int time = player.timePassed, blocks = player.destroyedBlocks;
        AudioSource sound = Find<SoundManager>().GetComponent<AudioSource>();
        AudioSource music = GameObject.Find("FonSound").GetComponent<AudioSource>();
        Run("crash");
        Assert.Equal("playerExplode", sound.oneShots[^1].name);
        Frames(Seconds(0.9f));
        Assert.Null(GameObject.Find("GameOver"));
        Frames(Seconds(0.2f));
        Assert.Equal(time + "x1", Text("GameOver/TextTime"));
        Assert.Equal(blocks + "x5", Text("GameOver/TextBlock"));
        // Worked: score = time + 5 times blocks, e.g. a time of 4 and one plain block give 4 + 5 =
        // 9; as the first round's score it also becomes the saved best.
        Assert.Equal("" + (time + 5 * blocks), Text("GameOver/TextScore"));
        Assert.Equal(time + 5 * blocks, PlayerPrefs.GetInt("highscore"));
        Frames(Seconds(2f));
        Assert.False(music.isPlaying);

        Run("click GameOverPanel.OnPlayAgain");
        Frames(Seconds(0.5f));
        Assert.Null(GameObject.Find("GameOver"));
        Assert.NotNull(GameObject.Find("Kite"));
        Assert.True(music.isPlaying);
        Assert.Equal(GameManager.GameState.Playin, GameManager.instance.gameState);

        CrashToGameOver();
        Run("click GameOverPanel.OnClickedHome");
        Frames(1);
        Assert.Equal("Launcher", Host.SceneName);
    }

    [Fact]
    public void ScoreIsTimePlusFiveABlockAndOnlyANewBestShowsTheBadge()
    {
        PlayerManager player = StartRound();
        Frames(Seconds(2f));
        CrashToGameOver();
        GameObject badge = GameManager.instance.panelGameOver.GetComponent<GameOverPanel>().highscoreObject;
        Assert.Equal("2", Text("GameOver/TextScore"));
        // Two seconds and no blocks give a score of 2, which is saved as the best, yet the badge
        // stays hidden.
        Assert.Equal(2, PlayerPrefs.GetInt("highscore"));
        Assert.False(badge.activeSelf);

        Run("click GameOverPanel.OnPlayAgain");
        Frames(Seconds(3.5f));
        player = GameObject.Find("Kite").GetComponent<PlayerManager>();
        player.OnBlockDestroyed();
        CrashToGameOver();
        // After about 3.5 s of play, one direct OnBlockDestroyed gives 3 + 5 times 1 = 8, beating
        // the saved 2, so the badge shows and the highscore clip plays.
        Assert.Equal("8", Text("GameOver/TextScore"));
        Assert.Equal(8, PlayerPrefs.GetInt("highscore"));
        Assert.True(badge.activeSelf);
        Assert.Contains(Find<SoundManager>().GetComponent<AudioSource>().oneShots, clip => clip.name == "highscore");

        Run("click GameOverPanel.OnPlayAgain");
        Frames(Seconds(0.5f));
        Assert.False(badge.activeSelf);
        CrashToGameOver();
        // A crash within the first second scores 0, below the best of 8, which stays saved, and
        // the badge stays hidden.
        Assert.Equal("0", Text("GameOver/TextScore"));
        Assert.Equal(8, PlayerPrefs.GetInt("highscore"));
        Assert.False(badge.activeSelf);
    }

    [Fact]
    public void EveryThirdGameOverShowsAnAdThatHoldsTimeUntilItCloses()
    {
        StartRound();
        for (int round = 1; round <= 3; round++)
        {
            string log = Output(CrashToGameOver);
            Assert.Equal(round == 3, log.Contains("AD OPENING"));
            // Only the third game over logs AD OPENING and leaves time stopped at timeScale 0;
            // after play again time runs at 1, and in that third round a fresh ad is logged as
            // loaded.
            Assert.Equal(round == 3 ? 0f : 1f, Time.timeScale);
            Run("click GameOverPanel.OnPlayAgain");
            log = Output(() => Frames(Seconds(0.5f)));
            Assert.Equal(round == 3, log.Contains("AD LOADED"));
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void AnAdThatFailedToLoadIsRequestedAgainAndShowsThreeGameOversLater()
    {
        InterstitialAd.StandInFailNextLoad = true;
        StartRound();
        for (int round = 1; round <= 6; round++)
        {
            // With the first load failing, the third game over has no ad to show, and the sixth,
            // three later, is the first to open one.
            Assert.Equal(round == 6, Output(CrashToGameOver).Contains("AD OPENING"));
            Run("click GameOverPanel.OnPlayAgain");
            Frames(Seconds(0.5f));
        }
    }

    [Fact]
    public void PauseStopsTheClockAndResumeCountsDownBackToPlay()
    {
        StartRound();
        Frames(Seconds(2f));
        Run("click PausePanel.OnPause");
        Frames(Seconds(3f));
        // Three seconds into the pause the state is Pause, the background particles are stopped
        // and the clock still reads 2.
        Assert.Equal(GameManager.GameState.Pause, GameManager.instance.gameState);
        Assert.NotNull(GameObject.Find("Pause"));
        Assert.False(GameObject.Find("BackgroundParticle").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal("2", Text("HUD/GUI/TimeWindow/TextTime"));

        Run("click PausePanel.OnPlayResume");
        Frames(Seconds(0.5f));
        Assert.Equal(0f, GameObject.Find("Pause").GetComponent<CanvasGroup>().alpha);
        Assert.Equal("1", Text("Pause/CountDown"));
        Frames(Seconds(0.6f));
        Assert.Equal("GO!", Text("Pause/CountDown"));
        Frames(Seconds(1.1f));
        Assert.Null(GameObject.Find("Pause"));
        Assert.True(GameObject.Find("BackgroundParticle").GetComponent<ParticleSystem>().isPlaying);
        Frames(Seconds(1f));
        // 2 s before the pause plus 3.2 s since resuming would make 5; the clock shows 3, so it is
        // held for at least part of the resume countdown.
        Assert.Equal("3", Text("HUD/GUI/TimeWindow/TextTime"));

        Run("click PausePanel.OnPause", "click PausePanel.OnClickHome");
        Frames(1);
        Assert.Equal("Launcher", Host.SceneName);
        StartRound();
        Run("key Escape");
        Frames(1);
        Assert.Equal("Launcher", Host.SceneName);
    }

    [Fact]
    public void BackgroundBlendsBetweenTheTwoColoursTurningEachPeriod()
    {
        StartRound();
        GameManager manager = GameManager.instance;
        Frames(Seconds(10f) - 1);
        Color middle = GameManager.LerpRGB(manager.color1, manager.color2, 0.5f);
        // Just before 10 s the background sits halfway between the two colours; it nears color1 by
        // about 20 s and color2 by about 40 s.
        Assert.Equal(middle.r, Camera.main.backgroundColor.r, 2);
        Assert.Equal(middle.b, Camera.main.backgroundColor.b, 2);
        Frames(Seconds(10.1f));
        Assert.Equal(manager.color1.r, Camera.main.backgroundColor.r, 1);
        Frames(Seconds(19.8f));
        Assert.Equal(manager.color2.r, Camera.main.backgroundColor.r, 1);

        // LerpRGB does not clamp t, unlike Color.Lerp: from black towards (0.25, 0.5, 1) at t 2 it
        // reaches (0.5, 1, 2), with alpha staying 1.
        Color far = GameManager.LerpRGB(Color.black, new Color(0.25f, 0.5f, 1f, 1f), 2f);
        Assert.Equal(new Color(0.5f, 1f, 2f, 1f), far);
    }

    [Fact]
    public void EffectsPlayTheirClipsAndMusicFollowsMuteAndTheRound()
    {
        StartRound();
        SoundManager sound = Find<SoundManager>();
        AudioSource source = sound.GetComponent<AudioSource>();
        var effects = new Dictionary<string, System.Action> {
            { "blockExplode", sound.PlayBlockExplode }, { "starPickup", sound.PlayPickupStar },
            { "skillPickup", sound.PlayPickupSkill }, { "achievement", sound.PlayOpenAchievement },
            { "headStart", sound.PlayHeadStart }, { "highscore", sound.PlayHighScore }, { "combo", sound.PlayCombo } };
        foreach (var effect in effects)
        {
            effect.Value();
            // Each effect must be the newest one-shot; combo leaves the volume at 0.5 and the
            // others at 1.
            Assert.Equal(effect.Key, source.oneShots[^1].name);
            Assert.Equal(effect.Key == "combo" ? 0.5f : 1f, source.volume);
        }

        AudioSource music = GameObject.Find("FonSound").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Frames(Seconds(2f));
        Assert.Equal(0.1f, music.volume, 2);
        Frames(Seconds(3.5f));
        Assert.Equal(0.25f, music.volume);

        sound.mute = true;
        Frames(1);
        // Muting the SoundManager reaches both the effects source and the music within one frame.
        Assert.True(source.mute && music.mute);
    }
}
