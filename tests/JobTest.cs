/*
 * Base for the scene tests. It turns button, flowchart and mouse actions into Run command strings
 * and reaches three singletons through short properties. It also captures console output and
 * offers helpers that the test classes combine: round setup, waiting for the report, and finding
 * and dragging chains.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scene 0 driven by the calls that buttons, flowcharts and the mouse make.</summary>
public abstract class JobTest : SceneTest
{
    protected static DataManager D => DataManager.dManager;
    protected static GameplayControl Gp => GameplayControl.gpControl;
    protected static GeneralManager Gm => GeneralManager.gManager;

    protected static void Call(string method) => Run("call " + method);

    protected static MainMenuControl Menu()
    {
        Call("GeneralManager.PresentMainMenu");
        return UnityEngine.Object.FindObjectOfType<MainMenuControl>();
    }

    /// <summary>
    /// Console.Out is restored in finally, even if the action throws, so whatever was printed
    /// during the action comes back as text.
    /// </summary>
    protected static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// "Gameplay" selects the story calls; any other state uses the challenge amount reset and
    /// initializer.
    /// </summary>
    protected static void StartRound(string state, int seconds)
    {
        bool story = state == "Gameplay";
        Call("GeneralManager.SetCurrGS " + state);
        Call("GameplayControl." + (story ? "ResetNextAmountToFixed" : "ResetNextAmountInSc"));
        Call("GameplayControl.SetTotalTimeForTimer " + seconds);
        Call("GameplayControl.StartCountdown");
        Call("GameplayControl." + (story ? "InitializeNextGame" : "InitializeNextGameForChallenge"));
    }

    protected static void WaitForReport()
    {
        // Polls in 0.5 s steps at most 40 times, i.e. for up to 20 s.
        for (int i = 0; i < 40 && !Gp.reportPanel.activeSelf; i++) Run("wait 0.5");
        Assert.True(Gp.reportPanel.activeSelf, "no report 20 s after the round finished");
    }

    protected static MatchableControl[] Shapes() => UnityEngine.Object.FindObjectsOfType<MatchableControl>();

    /// <summary>The longest path (up to length) of touching shapes of the type, by their neighbour lists.</summary>
    protected static List<MatchableControl> Chain(int type, int length)
    {
        var best = new List<MatchableControl>();
        // Greedy: from each start it follows the first unvisited touching neighbour of the type,
        // without backtracking. The result is therefore the longest such walk, not always the
        // longest path. n && skips destroyed shapes.
        foreach (MatchableControl first in Shapes().Where(m => m.typeCode == type))
        {
            var path = new List<MatchableControl> { first };
            MatchableControl next;
            while (path.Count < length && (next = path[^1].neighborMatchable.FirstOrDefault(n => n && n.typeCode == type && !path.Contains(n))) != null)
                path.Add(next);
            if (path.Count > best.Count) best = path;
        }
        Assert.True(best.Count >= 2, "no two touching shapes of type " + type);
        return best;
    }

    protected static void Drag(IList<MatchableControl> chain)
    {
        for (int i = 0; i < chain.Count; i++) Run((i == 0 ? "down " : "move ") + At(chain[i]));
        Run("up " + At(chain[^1]));
    }

    /// <summary>
    /// Invariant culture keeps a '.' decimal point, so the command parses the same in any locale,
    /// e.g. "-1 0.5".
    /// </summary>
    protected static string At(MatchableControl m) =>
        string.Format(CultureInfo.InvariantCulture, "{0} {1}", m.transform.position.x, m.transform.position.y);
}
