using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean world: everything unloaded, saves under a fresh XDG_CONFIG_HOME,
/// scene 0 booted with the example's setup and its first frame run.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly string config = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
        Reboot();
    }

    /// <summary>Unloads everything and boots scene 0 again; the saves stay.</summary>
    protected static void Reboot()
    {
        Host.UnloadAll();
        Host.Boot(SceneZero.Build);
        Host.Frame();
    }

    /// <summary>One of the example's commands, then one frame, as the example runs them.</summary>
    protected static void Run(string command)
    {
        Program.Run(command);
        Host.Frame();
    }

    public void Dispose()
    {
        Host.UnloadAll();
        if (Directory.Exists(config)) Directory.Delete(config, true);
    }
}
