// The host's commands (one a line): wait, click, swipe, drag, pause, resume, quit, ad, screen.
// Frames run at a fixed 1/60 s; everything printed meanwhile is also returned by Run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Android;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns each command line into host calls and simulated frames. Quit stays true once set, and
/// nothing here clears it.
/// </summary>
public class CommandRunner
{
    /// <summary>
    /// Host.Frame always gets this step. The wait command turns seconds into frames by multiplying
    /// by 60, so that factor has to match this constant.
    /// </summary>
    public const float Step = 1f / 60f;

    /// <summary>True after "quit": the host stops reading commands.</summary>
    public bool Quit { get; private set; }

    /// <summary>
    /// Console.Out is swapped for a Tee only while the command runs, so output reaches the real
    /// console and the returned text alike. A missing argument or a bad number throws inside
    /// Execute and is printed as "error: …" instead of escaping.
    /// </summary>
    public string Run(string line)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(new Tee(console, printed));
        try
        {
            // RemoveEmptyEntries makes "  click  Play" give ["click", "Play"]. A blank line gives
            // an empty array.
            Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e);
        }
        finally
        {
            // Restoring the writer in finally means a failed command does not leave the Tee
            // installed, so the next Run is not wrapped around it.
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    private void Execute(string[] word)
    {
        if (word.Length == 0)
        {
            return;
        }
        switch (word[0])
        {
            case "wait":
                // "wait 1.5" gives 1.5 × 60 = 90 frames. A negative count runs no frames.
                Frames((int)Math.Round(Number(word[1]) * 60));
                break;
            case "click":
                GameObject target = Find(word[1]);
                // A missing target and a click the host rejects both print "refused". One frame
                // runs either way.
                if (target == null || !Host.Click(target))
                {
                    Console.WriteLine("refused");
                }
                Frames(1);
                break;
            case "swipe":
                Swipe(Number(word[1]));
                break;
            case "drag":
                GameObject dragged = Find(word[1]);
                if (dragged == null)
                {
                    Console.WriteLine("refused");
                    break;
                }
                // Drag runs no frames of its own, unlike click and swipe.
                Host.Drag(dragged, Number(word[2]));
                break;
            case "pause":
            case "resume":
                bool pause = word[0] == "pause";
                // Focus is always sent as the opposite of pause, so "pause" reports pause true
                // with focus false.
                Host.SendApplicationMessage("OnApplicationPause", pause);
                Host.SendApplicationMessage("OnApplicationFocus", !pause);
                break;
            case "quit":
                Host.SendApplicationMessage("OnApplicationQuit");
                Quit = true;
                break;
            case "ad":
                // Any word other than "on" or "off" ends the running ad, and it counts as success
                // only when the word is "ok".
                if (word[1] == "on" || word[1] == "off")
                {
                    UnityPlayerStandIn.EnableAds(word[1] == "on");
                }
                else
                {
                    UnityPlayerStandIn.EndAd(word[1] == "ok");
                }
                break;
            case "screen":
                Screen();
                break;
            default:
                Console.WriteLine("unknown command: " + word[0]);
                break;
        }
    }

    private static float Number(string text)
    {
        // InvariantCulture makes "0.5" parse the same on every locale. A non-number throws, and
        // Run catches it.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame(Step);
        }
    }

    /// <summary>One finger down at the screen's middle, moving dx pixels over six frames, then up.</summary>
    private static void Swipe(float dx)
    {
        // A swipe takes 8 frames: one began, six moved, one ended. "swipe 120" moves 20 px a
        // frame, ending at x = 660.
        const int steps = 6;
        Vector3 start = new Vector3(540, 960, 0);
        Host.MousePosition = start;
        Host.SetTouch(TouchPhase.Began);
        Frames(1);
        for (int i = 1; i <= steps; i++)
        {
            Host.MousePosition = start + new Vector3(dx * i / steps, 0, 0);
            Host.SetTouch(TouchPhase.Moved);
            Frames(1);
        }
        Host.SetTouch(TouchPhase.Ended);
        Frames(1);
    }

    /// <summary>An active object by path or name under UIRoot, topmost view first; else anywhere.</summary>
    private static GameObject Find(string key)
    {
        // A key starting with a view's name, such as "Home/Play", is looked up as a path from that
        // view's parent. Any other key is searched by name through the view's active subtree.
        foreach (Transform view in Views(true))
        {
            Transform found = key.StartsWith(view.name + "/") ? view.parent.Find(key) : Search(view, key);
            if (found != null && found.gameObject.activeInHierarchy)
            {
                return found.gameObject;
            }
        }
        return GameObject.Find(key);
    }

    private static Transform Search(Transform parent, string name)
    {
        if (parent.name == name)
        {
            return parent;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            // Inactive children are skipped together with everything under them.
            Transform found = child.gameObject.activeSelf ? Search(child, name) : null;
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>The active direct children of UIRoot, in sibling order or topmost (sortingOrder) first.</summary>
    private static List<Transform> Views(bool topFirst)
    {
        List<Transform> views = new List<Transform>();
        Transform root = SceneSetup.UIRoot;
        // With no UIRoot the list is empty, so Find falls back to GameObject.Find and Screen
        // prints nothing.
        for (int i = 0; root != null && i < root.childCount; i++)
        {
            if (root.GetChild(i).gameObject.activeSelf)
            {
                views.Add(root.GetChild(i));
            }
        }
        if (topFirst)
        {
            // The reverse comes before a stable sort, so views with equal sortingOrder list later
            // siblings first. For A(0), B(0), C(5) the order is C, B, A.
            views.Reverse();
            return views.OrderByDescending(Order).ToList();
        }
        return views;
    }

    private static int Order(Transform view)
    {
        Canvas canvas = view.GetComponent<Canvas>();
        // A view without a Canvas ranks as sortingOrder 0.
        return canvas == null ? 0 : canvas.sortingOrder;
    }

    private static void Screen()
    {
        foreach (Transform view in Views(false))
        {
            Console.WriteLine(view.name);
            Describe(view);
        }
    }

    private static void Describe(Transform node)
    {
        Text text = node.GetComponent<Text>();
        if (text != null && text.enabled)
        {
            // Newlines are escaped so each text stays on one output line.
            Console.WriteLine("  " + node.name + ": " + (text.text ?? "").Replace("\n", "\\n"));
        }
        Button button = node.GetComponent<Button>();
        if (button != null)
        {
            // Buttons print in brackets, with " (off)" when they are not interactable.
            Console.WriteLine("  [" + node.name + "]" + (button.interactable ? "" : " (off)"));
        }
        for (int i = 0; i < node.childCount; i++)
        {
            if (node.GetChild(i).gameObject.activeSelf)
            {
                Describe(node.GetChild(i));
            }
        }
    }

    /// <summary>Writes to the console and to the text that Run returns.</summary>
    private class Tee : TextWriter
    {
        /// <summary>
        /// The first writer is the real console and the second is the capture that Run returns.
        /// </summary>
        private readonly TextWriter first, second;

        public Tee(TextWriter first, TextWriter second)
        {
            this.first = first;
            this.second = second;
        }

        public override Encoding Encoding => first.Encoding;

        public override void Write(char value)
        {
            first.Write(value);
            second.Write(value);
        }

        public override void Write(string value)
        {
            first.Write(value);
            second.Write(value);
        }
    }
}
