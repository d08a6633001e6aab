/*
 * Checks the kite's timed powers in a started round: most tests spawn a bonus of one kind through
 * Drop, the rest call an effect's own methods, and each runs frames and reads the kite, its tails,
 * the blocks and the notification panel. Drop takes the matching prefab from the scene's
 * BonusManager list, places it at the origin and sends a "hit Bonus" command, with no frame run in
 * between. Waits are given in seconds and turned into frames, so checks can sit just before and
 * just after an effect's end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class KiteTests : GameTest
{
    static void Drop(Bonus.BonusType type)
    {
        BonusManager bonuses = Find<BonusManager>();
        GameObject prefab = bonuses.bonusPrefabs.Find(b => b.GetComponent<Bonus>().bonusType == type);
        Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Run("hit Bonus");
    }

    [Fact]
    public void ShieldSavesTheKiteFromABlockUntilItsCountdownEnds()
    {
        StartRound();
        PlayerController kite = PlayerController.instance;
        Notifications notification = GameManager.instance.noticication;
        Drop(Bonus.BonusType.Shield);
        Frames(Seconds(1.5f));
        Assert.True(kite.bShield && kite.shield.activeSelf);
        Assert.Same(notification.imageShield, notification.imageNotify.sprite);
        // The countdown shows whole seconds rounded down ("2" for 2.9 in the notification test),
        // so "8" at 1.5 s means 8 to 9 s are left.
        Assert.Equal("8", notification.textCountDown.text);

        // A crash under the shield must not end the round; 1.5 s outlasts the 0.9 to 1.1 s an
        // unshielded crash takes to bring up the game-over panel.
        Run("crash");
        Frames(Seconds(1.5f));
        Assert.NotNull(GameObject.Find("Kite"));
        Assert.Equal(GameManager.GameState.Playin, GameManager.instance.gameState);

        // At 11 s after the pickup the notification has been told to close, and by 12 s the shield
        // is gone, so the final crash ends the round.
        Frames(Seconds(8f));
        Assert.Contains("Close", notification.animatorNotify.triggers);
        Frames(Seconds(1f));
        Assert.False(kite.bShield || kite.shield.activeSelf);
        CrashToGameOver();
    }

    [Fact]
    public void ExplosionKillsAndCountsEveryBlock()
    {
        PlayerManager player = StartRound();
        Frames(Seconds(6f));
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
        // Hunter blocks weigh 5 and the rest 1; the sum is taken before the drop because the
        // explosion clears every block at once.
        int expected = 0;
        foreach (GameObject block in blocks)
            expected += block.GetComponent<Block>().blockType == Block.BlockType.Hunter ? 5 : 1;
        Assert.True(blocks.Length > 1);
        Drop(Bonus.BonusType.Explosion);
        Assert.Equal(0, Count("Block"));
        Assert.Equal(expected, player.destroyedBlocks);
    }

    [Fact]
    public void SmallerShrinksTheBlocksThenTheyGrowBack()
    {
        StartRound();
        Frames(Seconds(2f));
        Transform block = GameObject.Find("Block(Clone)").transform;
        Drop(Bonus.BonusType.Smaller);
        // One second after the pickup the blocks are at half scale; 10.5 s after it the flag is
        // off and a freshly found block, not necessarily the first one, is back at scale 1.
        Frames(Seconds(1f));
        Assert.True(PlayerController.instance.bSmall);
        Assert.Equal(0.5f, block.localScale.x, 3);
        Frames(Seconds(9.5f));
        Assert.False(PlayerController.instance.bSmall);
        Assert.Equal(1f, GameObject.Find("Block(Clone)").transform.localScale.x, 3);
    }

    [Fact]
    public void CollectDoublesTheTailWithLinesForItsTime()
    {
        StartRound();
        PlayerController kite = PlayerController.instance;
        TailController tails = kite.GetComponent<TailController>();
        Notifications notification = GameManager.instance.noticication;
        Drop(Bonus.BonusType.Collect);
        Frames(Seconds(2f));
        Assert.True(tails.bDouble && kite.doubleTail.parent.activeSelf && kite.doubleTail.leftTail.enabled);
        Assert.Same(notification.imageDoubleTail, notification.imageNotify.sprite);
        // "7" after 2 s means 7 to 8 s are left, so the doubled tail lasts 9 to 10 s, and by 10.5
        // s both it and its notification are closing.
        Assert.Equal("7", notification.textCountDown.text);

        Frames(Seconds(8.5f));
        Assert.False(tails.bDouble || kite.doubleTail.parent.activeSelf);
        Assert.Contains("Close", notification.animatorNotify.triggers);
    }

    [Fact]
    public void NotificationShowsTheKindsPictureAndWholeSeconds()
    {
        StartRound();
        Notifications notification = GameManager.instance.noticication;
        var pictures = new Dictionary<Notifications.Notification, Sprite> {
            { Notifications.Notification.Shield, notification.imageShield },
            { Notifications.Notification.DoubleTail, notification.imageDoubleTail },
            { Notifications.Notification.None, notification.imageNone } };
        foreach (var picture in pictures)
        {
            // CloseNotify runs before each OpenNotify, yet no Close trigger may remain, so opening
            // has to leave only its Open trigger recorded.
            notification.CloseNotify();
            notification.OpenNotify(picture.Key);
            Assert.Same(picture.Value, notification.imageNotify.sprite);
            Assert.Contains("Open", notification.animatorNotify.triggers);
            Assert.DoesNotContain("Close", notification.animatorNotify.triggers);
        }
        notification.UpdateNotification(2.9f);
        Assert.Equal("2", notification.textCountDown.text);
    }

    [Fact]
    public void LineTailsGrowToTheLowerCornersAndSwitchOff()
    {
        StartRound();
        // The touch moves the kite off x 0, so the drawn lines' world ends and the collider points
        // below differ.
        Run("touch 800 960", "frames 1", "lift");
        DoubleTail lines = PlayerController.instance.doubleTail;
        Vector2 kite = lines.transform.position;
        Assert.NotEqual(0f, kite.x);
        lines.parent.SetActive(true);
        lines.ActivateTails();
        Frames(Seconds(0.5f));
        Assert.True(lines.leftTail.GetPosition(1).y > -3f);
        // The colliders' points are local to the kite, as the drawn lines' ends are not.
        Assert.Equal((Vector2)lines.leftTail.GetPosition(1) - kite, lines.leftCollider.points[1]);
        Assert.Equal((Vector2)lines.rightTail.GetPosition(1) - kite, lines.rightCollider.points[1]);
        Frames(Seconds(1f));
        // Half the view's width in world units: size 5 times 1080/1920 gives 2.8125, so after 1.5
        // s the line ends sit at (-2.8125, -3) and (2.8125, -3).
        float width = 5f * 1080 / 1920;
        Assert.Equal(-width, lines.leftTail.GetPosition(1).x, 3);
        Assert.Equal(width, lines.rightTail.GetPosition(1).x, 3);
        Assert.Equal(-3f, lines.rightTail.GetPosition(1).y, 3);
        Assert.Equal(new Vector2(-width, -3f) - kite, lines.leftCollider.points[1]);

        Frames(Seconds(9f));
        Assert.False(lines.parent.activeSelf || lines.leftTail.enabled || lines.rightCollider.enabled);
    }

    [Fact]
    public void DoubleParticleTailSwapsTheTailsThenSwapsBack()
    {
        StartRound();
        TailController tails = PlayerController.instance.GetComponent<TailController>();
        tails.SetDouble(true);
        Assert.False(tails.mainTail.emission.enabled);
        Assert.True(tails.leftDTail.emission.enabled && tails.rightDTail.emission.enabled);
        // SetDouble(true) swaps the emitters at once, and the swap back falls between 9.9 s and
        // 10.1 s later.
        Frames(Seconds(9.9f));
        Assert.True(tails.bDouble);
        Frames(Seconds(0.2f));
        Assert.True(tails.mainTail.emission.enabled);
        Assert.False(tails.leftDTail.emission.enabled || tails.rightDTail.emission.enabled);
    }
}
