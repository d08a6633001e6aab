/*
 * Drives the Store scene with touch swipes and clicks, then reads MarketController fields and
 * PlayerPrefs to check browsing, buying and activating kites. Swipe presses at one x, moves to
 * another x and lifts, then waits 0.6 seconds so the carousel settles before any assertion. One
 * test widens the KitesSingleton catalogue and the market bound to reach later kites. Another
 * queries the catalogue directly.
 */
using GooglePlayGames;
using Solvinix.Kite.Singleton;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    static void Swipe(float from, float to)
    {
        Run("touch " + from + " 900");
        Frames(1);
        Run("move " + to + " 900", "lift");
        Frames(Seconds(0.6f));
    }

    [Fact]
    public void StoreBrowsesBuysWhenStarsSufficeAndUsesAKite()
    {
        Host.LoadScene("Store");
        Frames(Seconds(0.2f));
        MarketController market = Find<MarketController>();
        // On first entry kite0 is owned and active, so USE and the active label show and GET is
        // hidden.
        Assert.Equal(1, PlayerPrefs.GetInt("kite0"));
        Assert.Equal(0, PlayerPrefs.GetInt("active"));
        Assert.True(market.USE.activeSelf && market.textActive.gameObject.activeInHierarchy);
        Assert.False(market.GET.activeSelf);

        // A rightward swipe from the first kite and a 4-pixel swipe both leave the index at 0. A
        // 600-pixel leftward swipe moves to kite 1, with the parent at x -6.
        Swipe(500, 800);
        Swipe(500, 496);
        Assert.Equal(0, market.kiteIndex);
        Swipe(800, 200);
        Assert.Equal(1, market.kiteIndex);
        Assert.Equal(-6f, market.kitesParent.transform.position.x, 3);
        Assert.True(market.GET.activeSelf);
        Assert.False(market.USE.activeSelf);
        Assert.Equal("Ocean", market.textKiteName.text);

        // With too few stars the purchase changes nothing. With 3 stars it succeeds and 2 remain,
        // so Ocean costs 1.
        Run("click MarketController.GetKite");
        Assert.Equal(0, PlayerPrefs.GetInt("kite1"));
        PlayerPrefs.SetInt("star", 3);
        Run("click MarketController.GetKite");
        Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("kite1"));
        Assert.Equal("2", market.textPlayerStar.text);
        Assert.True(market.USE.activeSelf);
        // An owned kite shows USE but hides the active label until UseKite stores its index in
        // active.
        Assert.False(market.textActive.gameObject.activeSelf);
        Run("click MarketController.UseKite");
        Assert.Equal(1, PlayerPrefs.GetInt("active"));
        Assert.True(market.textActive.gameObject.activeSelf);

        // Five more swipes from index 1 stop at 4, the last index of the default catalogue.
        for (int i = 0; i < 5; i++)
            Swipe(800, 200);
        Assert.Equal(4, market.kiteIndex);
        Run("click MarketController.OnBackPressed");
        Frames(1);
        Assert.Equal("Launcher", Host.SceneName);
    }

    [Fact]
    public void BuyingAnAchievementKiteUnlocksItWhenSignedIn()
    {
        Host.LoadScene("Launcher");
        Run("click GoogleController.LoginPlayGames", "click LauncherManager.OnMarketOpen");
        Frames(1);
        MarketController market = Find<MarketController>();
        KitesSingleton kites = Find<KitesSingleton>();
        // Adding kites 5 to 10 and raising maxKite to 11 makes index 7 reachable. Buying it
        // unlocks only the fire kite achievement and plays the achievement sound.
        for (int id = 5; id <= 10; id++)
            kites.kiteList.Add(new KitePropertie("Kite" + id, id, null, null, null, null, 1));
        market.maxKite = 11;
        PlayerPrefs.SetString("achievements", "on");
        PlayerPrefs.SetInt("star", 10);
        Frames(Seconds(0.2f));
        market.kiteIndex = 7;
        Run("click MarketController.GetKite");
        Assert.True(PlayGamesPlatform.Instance.GetAchievement("YOUR_FIRE_KITE_ACHIEVEMENT_ID").IsUnlocked);
        Assert.False(PlayGamesPlatform.Instance.GetAchievement("YOUR_STAR_KITE_ACHIEVEMENT_ID").IsUnlocked);
        Assert.Equal("achievement", Find<SoundManager>().GetComponent<AudioSource>().oneShots[^1].name);
    }

    [Fact]
    public void CatalogueFindsKitesByIdAndNameAndMissesGiveTheDefault()
    {
        Host.LoadScene("Store");
        Frames(1);
        Assert.Equal("Sunset", KitesSingleton.instance.GetKite(2).kiteName);
        Assert.Equal(3, KitesSingleton.instance.GetKite("Fire").kiteID);
        Assert.Equal(5, KitesSingleton.instance.GetKite("Fire").kiteCost);
        // A miss returns a kite with no name and id 0. Name lookup is case-sensitive, so "fire"
        // misses.
        Assert.Null(KitesSingleton.instance.GetKite(99).kiteName);
        Assert.Equal(0, KitesSingleton.instance.GetKite("fire").kiteID);
    }
}
