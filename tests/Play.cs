/*
 * Base of the tests: each starts on an empty scene with no saved data, and reads what the game
 * writes to the console.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class: xUnit builds a new instance for each test and disposes it afterwards,
/// so each test gets its own scene and log.
/// </summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// Captured here so that Dispose can put the original writer back.
    /// </summary>
    readonly TextWriter m_console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected Play()
    {
        Host.NewScene();
        PlayerPrefs.DeleteAll();
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Host.NewScene();
        Console.SetOut(m_console);
    }

    /// <summary>
    /// Each frame lasts dt seconds, so at the default 0.02 s 50 frames make one second.
    /// </summary>
    protected static void Frames(int count, float dt = 0.02f)
    {
        for (int i = 0; i < count; ++i)
        {
            Host.Step(dt);
        }
    }

    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    protected static int Achievement(string id)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so an achievement that was never earned
        // reads as 0.
        return PlayerPrefs.GetInt("Achievements." + id);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True((expected - actual).magnitude < tolerance, expected + " expected, was " + actual);
    }
}
