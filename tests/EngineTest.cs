// Each test starts from a fresh stand-in: an empty scene at time 0, a PlayerPrefs file of its own,
// the host's scene builders, a fixed random seed, and the log kept off the test output.
using System;
using System.IO;
using EnemyAI;
using UnityEngine;
using UnityEngine.AI;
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

    /// <summary>Keeps the NPC where it is: brain and state machine off, agent stopped.</summary>
    protected static void Hold(GameObject npc)
    {
        npc.GetComponent<FriendBrainNew>().enabled = false;
        npc.GetComponent<StateController>().enabled = false;
        npc.GetComponent<NavMeshAgent>().isStopped = true;
    }

    protected static void Confirm(float seconds)
    {
        Input.Press(KeyCode.Joystick1Button0);
        Wait(seconds);
    }

    /// <summary>Loads Main, steps the start treasure up with the D-pad, confirms, and waits for the start.</summary>
    protected static void StartMatch(int steps = 0)
    {
        Load("Main");
        Wait(0.1f);
        for (int i = 0; i < steps; i++)
        {
            Input.SetAxis("D_PAD", 1f);
            Wait(0.1f);
            Input.SetAxis("D_PAD", 0f);
            Wait(0.8f);
        }
        Confirm(3.1f);
        Engine.sounds.Clear();
    }
}
