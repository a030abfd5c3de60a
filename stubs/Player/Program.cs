// Stand-in for the Unity player (the host program): registers the scene table, loads scene_start (or the
// scene its argument names, as the editor plays the scene open in it), plays frames at 60 a second of game
// time and reads the player's commands from standard input: wait S, tap NAME (the rest of the line: a name
// may hold spaces; PARENT/NAME: the one under PARENT), drag NAME DX DY [DX DY...] (one touch, leg after leg),
// swipe DX DY (from the foot of the screen, on whatever lies there), turn NAME TURNS, pinch FROM TO (two
// fingers round the screen's centre, from one distance apart to another), key K, scene, dump.
// It quits at the end of input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        SceneTable.Register();
        EngineHost.UsePlayerPrefsFile(Path.Combine(AppContext.BaseDirectory, "playerprefs.json"));
        EngineHost.LoadScene(args.Length > 0 ? args[0] : "scene_start");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                EngineHost.Play(Number(words[1]), FrameTime);
                break;
            case "tap":
                PlayerInput.Tap(Find(string.Join(" ", words.Skip(1))));
                break;
            case "drag":
                int numbers = words.Skip(1).Reverse().TakeWhile(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)).Count() / 2 * 2;
                PlayerInput.Drag(Find(string.Join(" ", words.Skip(1).SkipLast(numbers))), Enumerable.Range(0, numbers / 2)
                    .Select(i => new Vector2(Number(words[words.Length - numbers + 2 * i]), Number(words[words.Length - numbers + 2 * i + 1]))).ToArray());
                break;
            case "swipe":
                PlayerInput.Touch(new Vector2(Screen.width / 2f, 60f), new Vector2(Number(words[1]), Number(words[2])));
                break;
            case "turn":
                PlayerInput.Turn(Find(words[1]), Number(words[2]));
                break;
            case "pinch":
                PlayerInput.Pinch(Number(words[1]), Number(words[2]));
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                EngineHost.SetKey(key, true);
                EngineHost.Step(FrameTime);
                EngineHost.SetKey(key, false);
                EngineHost.Step(FrameTime);
                break;
            case "scene":
                Console.WriteLine(SceneManager.GetActiveScene().name);
                break;
            case "dump":
                foreach (var root in SceneObjects.Roots()) Dump(root.transform, 0);
                break;
            default:
                Console.WriteLine("? commands: wait S, tap NAME, drag NAME DX DY [DX DY...], swipe DX DY, turn NAME TURNS, pinch FROM TO, key K, scene, dump");
                break;
        }
    }

    private static GameObject Find(string name)
    {
        var found = SceneObjects.Find(name);
        if (found == null) throw new ArgumentException("no active object named " + name);
        return found;
    }

    private static void Dump(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var p = t.position;
        string line = new string(' ', depth * 2) + t.name + string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
        var text = SceneObjects.TextOf(t.gameObject);
        if (!string.IsNullOrEmpty(text)) line += " \"" + text.Replace("\n", "\\n") + "\"";
        Console.WriteLine(line);
        foreach (Transform child in t) Dump(child, depth + 1);
    }
}
