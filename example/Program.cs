/*
 * Drives the game from text commands: Main registers the scene builders, loads Splash, then hands
 * each input line to Run until input ends or Host reports a quit. Run picks a case by the first
 * word. Input and frame steps go to Host, and the helpers here act out engine events themselves:
 * Click calls a public parameterless method as a button would, Hit and Crash deliver collision
 * messages through SendMessage, and Show prints the scene's Text contents, the time scale and the
 * saved prefs.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: loads the first scene, then reads one command a line from standard
/// input until it ends, and prints what the game logs.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("Splash");
        string line;
        // The quit flag is checked before each read, so a quit ends the loop without waiting for
        // another line.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // When commands come from a file or pipe, each one is echoed so the output shows what
            // produced it.
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            Run(line);
        }
    }

    public static void Run(string line)
    {
        string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines beginning with # are skipped, so command scripts can hold
        // comments.
        if (word.Length == 0 || word[0].StartsWith("#"))
            return;
        switch (word[0])
        {
            case "scene": Host.LoadScene(word[1]); break;
            case "frames": Host.RunFrames(int.Parse(word[1])); break;
            case "click": Click(word[1]); break;
            case "touch": Host.Touch(Number(word[1]), Number(word[2])); break;
            case "move": Host.Move(Number(word[1]), Number(word[2])); break;
            case "lift": Host.Lift(); break;
            // The key name must match a KeyCode member exactly, since Enum.Parse<T>(string) is
            // case-sensitive.
            case "key": Host.PressKey(Enum.Parse<KeyCode>(word[1])); break;
            case "hit": Hit(word[1]); break;
            case "crash": Crash(); break;
            case "show": Show(); break;
            default: Console.WriteLine("Unknown command: " + word[0]); break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same way whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // As a button's on-click does: the first component of that type, an active one first.
    static void Click(string handler)
    {
        // The argument has the form "Type.Method", and the type is looked up in the assembly that
        // holds GameManager.
        string[] part = handler.Split('.');
        Type type = typeof(GameManager).Assembly.GetType(part[0]);
        // An active object is tried first; the overload taking true also searches inactive
        // objects, so a handler on a hidden panel can still be reached.
        Component target = type == null ? null : (Component)(Object.FindObjectOfType(type) ?? Object.FindObjectOfType(type, true));
        if (target == null)
            Console.WriteLine("No " + part[0] + " in the scene");
        else
            type.GetMethod(part[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes).Invoke(target, null);
    }

    // The kite's tail particles hit the first live object with that tag.
    static void Hit(string tag)
    {
        GameObject[] targets = GameObject.FindGameObjectsWithTag(tag);
        ParticleCollide tail = Object.FindObjectOfType<ParticleCollide>();
        if (targets.Length == 0 || tail == null)
            Console.WriteLine("Nothing to hit");
        else
        {
            Console.WriteLine("The tail hits " + targets[0].name);
            // SendMessage calls OnParticleCollision on every component of the tail object that has
            // it, with the tagged object as argument.
            tail.gameObject.SendMessage("OnParticleCollision", targets[0]);
        }
    }

    // The first live block touches the kite.
    static void Crash()
    {
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
        GameObject kite = GameObject.Find("Kite");
        if (blocks.Length == 0 || kite == null)
            Console.WriteLine("Nothing to crash");
        else
            kite.SendMessage("OnTriggerEnter2D", blocks[0].GetComponent<Collider2D>());
    }

    static void Show()
    {
        Console.WriteLine("scene: " + Host.SceneName);
        // Only Text components that FindObjectsOfType returns are listed, so text on inactive
        // objects may not appear.
        foreach (Text text in Object.FindObjectsOfType<Text>())
            Console.WriteLine("  " + text.name + ": " + text.text);
        Console.WriteLine("  timeScale: " + Time.timeScale);
        foreach (var pref in Host.Prefs)
            Console.WriteLine("  pref " + pref.Key + " = " + pref.Value);
    }
}
