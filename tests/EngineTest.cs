// Each test starts from a fresh stand-in: an empty scene at time 0, a PlayerPrefs file of its own,
// the host's scene builders, a fixed random seed, and the log kept off the test output.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "treasure-test-" + Guid.NewGuid() + ".prefs");

    protected EngineTest()
    {
        Engine.Reset();
        PlayerPrefs.path = prefs;
        Debug.writer = TextWriter.Null;
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    public void Dispose() { File.Delete(prefs); }

    protected static GameObject Find(string name) { return Commands.Find(name); }

    protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }

    protected static void Load(string scene) { Engine.LoadNow(scene); }

    protected static void Wait(float seconds) { Engine.Run(seconds); }
}
