/*
 * Plays rounds through the shared GameTest helpers and checks the spawn and combo rules from
 * outside the game. One test records new blocks frame by frame for 300 seconds and compares
 * counts, hunter shares and fall speeds across time windows. The other calls PlayerManager's
 * destroy handlers directly and watches the combo animator's triggers and the star count.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void SpawnsQuickenHuntersGrowAndNormalBlocksSpeedUpLate()
    {
        StartRound();
        // The set records each block only once even though it is found again on every later frame,
        // so Time.time at its first sighting is its spawn time.
        HashSet<Block> seen = new HashSet<Block>();
        List<(float time, Block block)> spawned = new List<(float, Block)>();
        for (int i = 0; i < Seconds(300f); i++)
        {
            Frames(1);
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Block"))
                if (seen.Add(go.GetComponent<Block>()))
                    spawned.Add((Time.time, go.GetComponent<Block>()));
        }
        // Two equal 12-second windows, about 10 spawns early against about 24 near 150 seconds, so
        // spawning speeds up over the round.
        int early = spawned.FindAll(s => s.time < 12f).Count;
        int late = spawned.FindAll(s => s.time >= 150f && s.time < 162f).Count;
        Assert.InRange(early, 9, 11);
        Assert.InRange(late, 23, 25);

        List<(float time, Block block)> hunters = spawned.FindAll(s => s.block.blockType == Block.BlockType.Hunter);
        // A window with no spawns would make the share NaN and fail the range check.
        float earlyShare = hunters.FindAll(h => h.time < 60f).Count / (float)spawned.FindAll(s => s.time < 60f).Count;
        float lateShare = hunters.FindAll(h => h.time >= 160f).Count / (float)spawned.FindAll(s => s.time >= 160f).Count;
        Assert.InRange(earlyShare, 0.03f, 0.2f);
        Assert.InRange(lateShare, 0.18f, 0.32f);
        Assert.All(hunters, h => Assert.Equal(6f, h.block.fallenSpeed));

        List<(float time, Block block)> normal = spawned.FindAll(s => s.block.blockType == Block.BlockType.Normal);
        // Normal blocks fall at 2 up to 240 seconds and at time/120 afterwards: a block near 300
        // seconds gives 300/120 = 2.5, compared to one decimal.
        Assert.All(normal.FindAll(n => n.time < 240f), n => Assert.Equal(2f, n.block.fallenSpeed));
        (float time, Block block) last = normal[^1];
        Assert.Equal(last.time / 120f, last.block.fallenSpeed, 1);
    }

    [Fact]
    public void CombosShowBannersAndFromThirtyGiveStarsUntilANormalBlockPasses()
    {
        PlayerManager player = StartRound();
        // The triggers are cleared before each destroy, so Count shows only what that one combo
        // fired.
        HashSet<string> banners = At("HUD/Combo").GetComponent<Animator>().triggers;
        for (int combo = 1; combo <= 41; combo++)
        {
            banners.Clear();
            player.OnBlockDestroyed();
            // Combo 10 shows ShowCombo, 20 shows ShowAmazing, 30 and 40 show ShowPerfect, and
            // every other combo shows no banner.
            string expected = combo == 10 ? "ShowCombo" : combo == 20 ? "ShowAmazing" : combo >= 30 && combo % 10 == 0 ? "ShowPerfect" : null;
            Assert.Equal(expected == null ? 0 : 1, banners.Count);
            if (expected != null)
                Assert.Contains(expected, banners);
        }
        // Combos 1 to 41 give two stars, which fits one each at 30 and 40.
        Assert.Equal(2, PlayerPrefs.GetInt("star"));

        player.OnHunterDestroyed();
        // A hunter placed just above the bottom passes during the two frames without ending the
        // streak, so combo 50 still shows ShowPerfect.
        Block hunter = ((GameObject)Object.Instantiate(Find<BlockManager>().blockDestroyer, new Vector3(0f, -6.99f, 0f), Quaternion.identity)).GetComponent<Block>();
        hunter.blockType = Block.BlockType.Hunter;
        Frames(2);
        for (int combo = 42; combo < 50; combo++)
            player.OnBlockDestroyed();
        banners.Clear();
        player.OnBlockDestroyed();
        Assert.Contains("ShowPerfect", banners);

        // A Normal block at the same spot does reset the streak, so the tenth destroy after it
        // shows ShowCombo again.
        Object.Instantiate(Find<BlockManager>().blockPrefabList[0], new Vector3(0f, -6.99f, 0f), Quaternion.identity);
        Frames(2);
        for (int combo = 1; combo < 10; combo++)
            player.OnBlockDestroyed();
        banners.Clear();
        player.OnBlockDestroyed();
        Assert.Contains("ShowCombo", banners);
    }
}
