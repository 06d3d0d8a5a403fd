// The start: loads the scene, runs the frame loop and turns typed commands into touches, key
// presses and button clicks; after each command it prints the screen.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Runs the simulated game as a console loop. Each typed command drives the scene through Host
/// frames, and after a successful command the screen is printed as the game state, the active
/// canvas panels and every visible non-empty text.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every simulated frame advances game time by this step. At 60 frames a second, Frames(30)
    /// stands for half a second, and Aim's cap of 600 frames stands for ten seconds.
    /// </summary>
    public const float FrameTime = 1f / 60;
    const string Help = "commands: frames N | tap | aim | key R|M|S|I|Space | click NAME | buttons | pause | swipe left|right | quit";

    public static void Main()
    {
        // Thirty frames run before the first print, so the print shows the scene as it stands
        // after its first half second.
        Scene.Load();
        Frames(30);
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so repeated spaces are harmless, and a blank line gives
            // no words and is skipped without printing.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") return;
            // Only argument failures are caught here. A missing argument throws
            // IndexOutOfRangeException, a bad number throws FormatException, and an unknown key
            // name throws ArgumentException from Enum.Parse. Each of them prints the help line
            // instead of the screen; any other exception propagates.
            try
            {
                // Run returns false for a command that printed its own output, so the screen is
                // not printed after it.
                if (!Run(words)) continue;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(Help);
                continue;
            }
            Print();
        }
    }

    /// <summary>
    /// Carries out one command and returns whether the screen should be printed afterwards. An
    /// unknown command or swipe direction throws FormatException, which Main turns into the help
    /// line.
    /// </summary>
    public static bool Run(params string[] words)
    {
        switch (words[0])
        {
            case "frames": Frames(int.Parse(words[1])); break;
            // A tap is a single frame with the primary mouse button as the input key.
            case "tap": Host.Frame(FrameTime, KeyCode.Mouse0); break;
            case "aim": Aim(); break;
            case "key": Host.Frame(FrameTime, Enum.Parse<KeyCode>(words[1], true)); break;
            case "click":
                // When Click fails, the message says whether the button was missing or clicks were
                // blocked. Thirty frames still run either way.
                if (!Scene.Click(words[1])) Console.WriteLine(EventSystem.current.enabled ? "no active button " + words[1] : "clicks are blocked");
                Frames(30);
                break;
            case "buttons": Console.WriteLine(string.Join(" ", Scene.Buttons().Select(b => b.name))); return false;
            case "pause": Host.Pause(); Frames(1); break;
            case "swipe":
                var snap = Scene.Find("CharacterSelector").GetComponent<HorizontalScrollSnap>();
                // A left swipe moves to the next screen of the selector and a right swipe to the
                // previous one. Any other word throws.
                if (words[1] == "left") snap.NextScreen(); else if (words[1] == "right") snap.PreviousScreen(); else throw new FormatException();
                Frames(30);
                break;
            default: throw new FormatException();
        }
        return true;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame(FrameTime);
    }

    /// <summary>Waits, as a player does, until the aim guide shows on-target (at most 10 s).</summary>
    public static void Aim()
    {
        var aim = AimAssist.Instance;
        // The aim guide's tint is polled once per frame. The loop stops when the tint equals the
        // on-target colour or after 600 frames, so it ends even if the target is never reached.
        for (int i = 0; i < 600 && aim.m_AimAssistMat.GetColor("_TintColor") != aim.m_OnTargetColor; i++) Host.Frame(FrameTime);
    }

    static void Print()
    {
        var canvas = Scene.Canvas.transform;
        // Panels are the canvas's direct children whose own active flag is set; deeper objects are
        // not listed here.
        var panels = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name);
        Console.WriteLine($"[{GameManager.Instance.GameState}] " + string.Join(", ", panels));
        // Every Text on an object active in the hierarchy with non-empty text is printed, indented
        // under the state line, together with its object name.
        foreach (var text in Host.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Text>()).Where(t => t != null && t.text != ""))
            Console.WriteLine($"  {text.name}: {text.text}");
    }
}
