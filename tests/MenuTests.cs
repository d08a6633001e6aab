/*
 * Checks the scenes around a round: the splash fade, how the camera fits screens of other shapes,
 * and the launcher's buttons, panels, sign-in and loading screen. Tests load a scene through the
 * host, run a frame so its scripts start, press buttons with "click Type.Method" commands, and
 * then read the scene name, saved preferences and panel objects.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SplashFadesInThenOutThenLoadsTheLauncher()
    {
        Host.LoadScene("Splash");
        Frames(1);
        CanvasRenderer image = Find<SplashFade>().splashImage.canvasRenderer;
        Assert.Equal(1f, image.GetAlpha());

        // The image is fully faded at 4 s while the scene is still Splash; the launcher follows
        // within the next 0.2 s.
        Frames(Seconds(4f));
        Assert.Equal(0f, image.GetAlpha());
        Assert.Equal("Splash", Host.SceneName);
        Frames(Seconds(0.2f));
        Assert.Equal("Launcher", Host.SceneName);
    }

    [Fact]
    public void CameraLetterboxesANarrowScreenAndPillarboxesAWideOne()
    {
        Host.SetScreen(1080, 2400);
        StartRound();
        // The view is fitted to 1080:1920 (0.5625): a 1080x2400 screen (0.45) keeps height
        // 0.45/0.5625 = 0.8 with 0.1 bars above and below, and a 1440x1920 one (0.75) keeps width
        // 0.5625/0.75 = 0.75 with 0.125 at each side.
        Rect rect = Camera.main.rect;
        Assert.Equal(0.8f, rect.height, 3);
        Assert.Equal(0.1f, rect.y, 3);

        Host.SetScreen(1440, 1920);
        StartRound();
        rect = Camera.main.rect;
        Assert.Equal(0.75f, rect.width, 3);
        Assert.Equal(0.125f, rect.x, 3);
        Assert.Equal(1f, rect.height, 3);
    }

    [Fact]
    public void LauncherButtonsLoadTheirScenes()
    {
        Host.LoadScene("Launcher");
        Frames(1);
        Run("click LauncherManager.TestMainMenu");
        Frames(1);
        Assert.Equal("Launcher", Host.SceneName);

        Run("click LauncherManager.OnMarketOpen");
        Frames(1);
        Assert.Equal("Store", Host.SceneName);

        Host.LoadScene("Launcher");
        Run("click LauncherManager.OnPlay");
        Frames(1);
        Assert.Equal("Playing", Host.SceneName);

        PlayerPrefs.SetInt("tutorial", 1);
        Host.LoadScene("Launcher");
        // OnTutorial sets the saved "tutorial" flag back to 0 as it loads Playing.
        Run("click LauncherManager.OnTutorial");
        Frames(1);
        Assert.Equal("Playing", Host.SceneName);
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
    }

    [Fact]
    public void LauncherPanelsOpenAndCloseAndExitQuits()
    {
        Host.LoadScene("Launcher");
        Frames(1);
        LauncherManager launcher = Find<LauncherManager>();
        Run("click LauncherManager.OnHighscore");
        Assert.True(launcher.panelHighscore.activeSelf);
        Assert.Contains("Open", launcher.animatorHighScore.triggers);
        // The best score is read from preferences on each opening, showing "0" when none is saved.
        Assert.Equal("0", launcher.textHighscore.text);
        PlayerPrefs.SetInt("highscore", 42);
        Run("click LauncherManager.OnHighscore");
        Assert.Equal("42", launcher.textHighscore.text);

        Run("click LauncherManager.CloseHighscore");
        // Closing hides the panel between 1.4 and 1.6 s later, not at once.
        Frames(Seconds(1.4f));
        Assert.True(launcher.panelHighscore.activeSelf);
        Frames(Seconds(0.2f));
        Assert.False(launcher.panelHighscore.activeSelf);

        Run("click LauncherManager.OnSettingsOpened", "click LauncherManager.OnShareOpened");
        Assert.True(launcher.settings.activeSelf && launcher.share.activeSelf);
        Run("click LauncherManager.OnSettingsClosed", "click LauncherManager.OnShareClosed");
        Assert.False(launcher.settings.activeSelf || launcher.share.activeSelf);

        Run("click LauncherManager.OnExit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void LauncherSignsInWhereTheSavedFlagsSaySo()
    {
        Host.LoadScene("Launcher");
        Frames(2);
        // After two frames with no flags saved, the Play Games flag has been written as 0 and
        // nobody is signed in.
        Assert.Equal(0, PlayerPrefs.GetInt("log_playgames"));
        Assert.True(PlayerPrefs.HasKey("log_playgames"));
        Assert.False(FB.IsLoggedIn || Social.localUser.authenticated);

        PlayerPrefs.SetInt("log_facebook", 1);
        PlayerPrefs.SetInt("log_playgames", 1);
        Host.LoadScene("Launcher");
        Frames(2);
        Assert.True(FB.IsLoggedIn);
        // The stub LocalPlatform never authenticates, so a true here means another platform has
        // been made active.
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void LoadingScreenLightsTheBarThenLoadsPlaying()
    {
        Host.LoadScene("Launcher");
        Frames(1);
        Loading loading = Find<Loading>();
        Run("click Loading.PlayGame");
        Assert.True(loading.loadingScreenBG.activeSelf);
        Frames(Seconds(0.5f));
        // At 0.5 s the bar has lit right[0] but not left[6]; left[6] lights by 1.1 s and Playing
        // loads by 1.3 s.
        Assert.Equal(Color.cyan, loading.right[0].color);
        Assert.Equal(Color.white, loading.left[6].color);
        Assert.Equal("Launcher", Host.SceneName);

        Frames(Seconds(0.6f));
        Assert.Equal(Color.cyan, loading.left[6].color);
        Frames(Seconds(0.2f));
        Assert.Equal("Playing", Host.SceneName);
    }
}
