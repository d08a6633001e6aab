using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in and the services keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh device with the example's scenes registered, and drives the game
/// as the example does: scenes, frames, handlers, the pointer, hit and crash.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Scenes.Register();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(command);
    }

    protected static void Frames(int count) => Host.RunFrames(count);

    protected static int Seconds(float seconds) => (int)Math.Round(seconds / Host.FrameStep);

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    // An object by its path from a root object, e.g. "HUD/GUI/TimeWindow/TextTime".
    protected static Transform At(string path)
    {
        string[] names = path.Split('/');
        Transform t = GameObject.Find(names[0])?.transform;
        for (int i = 1; t != null && i < names.Length; i++)
            t = t.Find(names[i]);
        return t;
    }

    protected static string Text(string path) => At(path).GetComponent<Text>().text;

    protected static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    // A round in "Playing" with the tutorial already done, after its first frame.
    protected static PlayerManager StartRound()
    {
        PlayerPrefs.SetInt("tutorial", 1);
        Host.LoadScene("Playing");
        Frames(1);
        return GameObject.Find("Kite").GetComponent<PlayerManager>();
    }

    // Waits for a block, crashes it into the kite and runs frames until the game-over panel opens.
    protected static void CrashToGameOver()
    {
        for (int i = 0; i < 200 && Count("Block") == 0; i++)
            Frames(1);
        Run("crash");
        for (int i = 0; i < 100 && !GameObject.Find("GameOver"); i++)
            Frames(1);
        Assert.NotNull(GameObject.Find("GameOver"));
    }

    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return writer.ToString();
    }
}
