/*
 * Drives the game from a console: it loads the scene named by the first argument (0 when none),
 * then turns each input line into one command and prints a text snapshot afterwards. Run parses
 * and dispatches the command, Find looks up a named UI component, and Screen reads the scene,
 * camera, radio parameter, parcels and fragments into the snapshot.
 */
using System;
using System.Globalization;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Input = UnityEngine.InputSystem.InputSystem;
using Object = UnityEngine.Object;

/// <summary>
/// The start: loads a scene, then turns each typed command into input and frames, and prints what the
/// screen shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var quit = false;
        // The quitting event sets this flag, so the loop ends after the command that quit instead
        // of waiting for end of input.
        Application.quitting += () => quit = true;
        Console.WriteLine(Scenes.Load(args.Length > 0 ? int.Parse(args[0]) : 0));
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>
    /// set PATH X [Y], click BUTTON and slide SLIDER VALUE each arrive in one frame; wait SECONDS runs
    /// frames. A line that can't be read changes nothing.
    /// </summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // numbers[0] lines up with words[1], and a word that is not a number becomes NaN; "set
        // <Mouse>/delta 3 -2" gives [NaN, 3, -2].
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        var frames = 1;
        switch (words.FirstOrDefault())
        {
            // The path parses as NaN, so only the values after it must be finite; a missing Y
            // becomes 0.
            case "set" when numbers.Length is 2 or 3 && numbers.Skip(1).All(float.IsFinite):
                Input.Set(words[1], new Vector2(numbers[1], numbers.Length == 3 ? numbers[2] : 0));
                break;
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                // Seconds become whole frames of Engine.Step: wait 0.5 gives 0.5 / 0.02 = 25
                // frames, and wait 0 runs none.
                frames = (int) Math.Round(numbers[0] / Engine.Step);
                break;
            case "click" when Find<Button>(words) is { } button:
                button.onClick.Invoke();
                break;
            // numbers[0] belongs to the slider's name, so the value is numbers[1].
            case "slide" when Find<Slider>(words) is { } slider && numbers.Length == 2 && float.IsFinite(numbers[1]):
                slider.value = numbers[1];
                break;
            default:
                return "cannot read: " + line;
        }
        for (var i = 0; i < frames; i++) Engine.Frame();
        return Screen();
    }

    /// <summary>
    /// The first component whose object has that name wins; null, from a missing name or no match,
    /// makes the calling case fall through to the "cannot read" reply.
    /// </summary>
    private static T Find<T>(string[] words) where T : Component =>
        words.Length > 1 ? Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == words[1]) : null;

    /// <summary>
    /// The scene, cursor and time; texts, sliders and buttons on screen; the player and the parcels.
    /// </summary>
    public static string Screen()
    {
        var screen = $"scene {Engine.Scene} | time {Time.time:0.00} x{Time.timeScale} | cursor {Cursor.lockState}{(Cursor.visible ? "" : " hidden")}"
            + $" | {string.Join(" | ", Object.FindObjectsOfType<Text>().Select(t => t.text).Where(t => t != ""))}"
            + string.Concat(Object.FindObjectsOfType<Slider>().Select(s => $" | {s.name} {s.value:0.###}"))
            + string.Concat(Object.FindObjectsOfType<Button>().Select(b => $" [{b.name}]"));
        // A scene without a main camera, such as the main menu, reports only the first line.
        var eye = Camera.main?.transform;
        if (eye == null) return screen;
        var body = eye.parent;
        // Yaw comes from the body and pitch from its child camera: facing +z gives yaw 0, facing
        // +x gives 90, and looking up gives a positive pitch.
        screen += $"\nplayer {body.position} yaw {Degrees(MathF.Atan2(body.forward.x, body.forward.z)):0.#} pitch {Degrees(MathF.Asin(eye.forward.y)):0.#}";
        if (Object.FindObjectOfType<RadioScript>() is { } radio)
        {
            // The parameter reads 0 until something sets it.
            RuntimeManager.StudioSystem.getParameterByName("radioChannelParameter", out var channel);
            screen += $" | radio volume {radio.Volume:0.###} channel {channel:0.###}";
        }
        foreach (var package in Object.FindObjectsOfType<Package>())
        {
            var colour = package.child.GetComponent<Renderer>().material.name;
            screen += $"\n{package.name} {colour} {package.transform.position}{(package.transform.parent != null ? " held" : "")}";
        }
        var fragments = Object.FindObjectsOfType<Fragmentdespawning>();
        return fragments.Length == 0 ? screen : screen + $"\n{fragments.Length} fragments, scale {fragments[0].transform.localScale.x:0.##}";
    }

    private static float Degrees(float radians) => MathF.Round(radians * Mathf.Rad2Deg, 1);
}
