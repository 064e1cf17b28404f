/*
 * Boots the scene that SceneZero.Build makes and runs one frame. It then turns each stdin line
 * into a command and runs one more frame after it. Run dispatches on the first word: call reaches
 * a component method by reflection through Call and Argument, and show prints the scene's state
 * through Show and Path.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Fungus;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The host in Unity's place: boots scene 0, then reads commands from stdin, one a line, each
/// followed by one frame, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // UTF-8 output lets Show print the ♪ before each playing clip.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Host.Boot(SceneZero.Build);
        // This frame runs the Start methods before any command is read.
        Host.Frame();
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Run(line.Trim());
            // Every command, even an unknown one, is followed by exactly one frame here.
            Host.Frame();
        }
    }

    /// <summary>Runs one command: wait, down/move/up, key, call, type or show.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Everything after the command word, trimmed; wait, key and type use it whole, so their
        // argument may contain spaces.
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                // Seconds become frames at 60 per second: "wait 0.5" gives 30.
                int frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 60f);
                // Starting at 1 leaves the last frame to Main's loop: wait 0.5 runs 29 frames here
                // plus that one, 30 in all. A zero or one-frame wait runs none here, and a quit
                // stops the loop early.
                for (int i = 1; i < frames && !Host.quitRequested; i++) Host.Frame();
                break;
            case "down":
            case "move":
            case "up":
                // The x and y are world units; the camera turns them into the screen point that
                // Input expects.
                var world = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
                // The first flag is true only for down and the second only for up, so move passes
                // neither.
                Input.SetMouse(Camera.main.WorldToScreenPoint(world), words[0] == "down", words[0] == "up");
                break;
            case "key":
                Input.PressButton(rest);
                break;
            case "type":
                // Only the first InputField found gets the text.
                InputField field = UnityEngine.Object.FindObjectOfType<InputField>();
                if (field != null) field.text = rest;
                else Console.WriteLine("No active InputField");
                break;
            case "call":
                Call(words[1], words.Skip(2).ToArray());
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>What a UI button or a flowchart command does: METHOD on the scene's active TYPE
    /// component, each argument read as its parameter's type.</summary>
    static void Call(string target, string[] args)
    {
        string[] parts = target.Split('.');
        // Matches the simple class name, without namespace, and takes the first such component
        // found.
        MonoBehaviour component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name == parts[0]);
        // Among the methods with the name after the dot, the first whose parameter count equals
        // the argument count wins. A missing component leaves method null through the ?.
        MethodInfo method = component?.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        if (method == null)
        {
            Console.WriteLine("No active " + target + " taking " + args.Length + " argument(s)");
            return;
        }
        object[] values = method.GetParameters().Select((p, i) => Argument(p.ParameterType, args[i])).ToArray();
        // Reflection wraps an exception thrown inside the method; logging the inner one shows the
        // real error and keeps the host loop running.
        try { method.Invoke(component, values); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static object Argument(Type type, string text)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        // A clip is looked up by the name given to SceneZero.Clip, such as bgm_loop_A.
        if (type == typeof(AudioClip)) return SceneZero.clips[text];
        // Other types are read with the invariant culture, so "0.5" becomes a float and "true" a
        // bool.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Prints the active texts, labels, input fields and sliders as "path: value", the
    /// flowcharts' variables, the playing audio sources and the mixers' parameters, then each active
    /// sprite and particle system with its position and scale.</summary>
    static void Show()
    {
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            // Only Text, UILabel, InputField and Slider give a value; a slider at 8 prints "8" and
            // at 7.25 prints "7.25".
            string value = c is Text t ? t.text : c is UILabel l ? l.text : c is InputField f ? f.text
                : c is Slider s ? s.value.ToString("0.##", CultureInfo.InvariantCulture) : null;
            // The cast is reached only for those four kinds, because a null value stops the &&
            // first.
            if (value != null && ((Behaviour)c).enabled) Console.WriteLine(Path(c.transform) + ": " + value);
        }
        foreach (Flowchart flowchart in UnityEngine.Object.FindObjectsOfType<Flowchart>())
            foreach (var variable in flowchart.variables)
                Console.WriteLine(flowchart.name + "." + variable.Key + ": " + Convert.ToString(variable.Value, CultureInfo.InvariantCulture));
        AudioSource[] sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
        foreach (AudioSource source in sources.Where(s => s.isPlaying))
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "♪ {0} volume {1:0.00}", source.clip.name, source.volume));
        // Mixers are gathered from every source, playing or not, and Distinct prints a mixer
        // shared by several groups once.
        foreach (AudioMixer mixer in sources.Select(s => s.outputAudioMixerGroup?.audioMixer).Where(m => m != null).Distinct())
            foreach (var parameter in mixer.parameters)
                Console.WriteLine(mixer.name + "." + parameter.Key + ": " + parameter.Value.ToString("0.##", CultureInfo.InvariantCulture));
        foreach (Component shown in UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c is SpriteRenderer || c is ParticleSystem))
        {
            Vector3 p = shown.transform.position;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.00}, {2:0.00}) scale {3:0.00}",
                shown.gameObject.name, p.x, p.y, shown.transform.lossyScale.x));
        }
    }

    /// <summary>
    /// Builds the path root first, e.g. "Managers/Gameplay UI/Timer".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;
}
