using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine with the example's scenes registered, Random seeded and
/// the log captured.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter m_Error = Console.Error;

    protected EngineTest()
    {
        EngineHost.Reset();
        EngineHost.Seed(7);
        Scenes.Register();
        Console.SetError(Log);
    }

    public void Dispose()
    {
        Console.SetError(m_Error);
        EngineHost.Reset();
    }

    protected static PlayerController Player => PlayerController.Instance;
    protected static GameManager Game => GameManager.Instance;

    protected static void Click(string name)
    {
        Assert.Null(EngineHost.Click(name));
        EngineHost.RunFrame();
    }

    protected static void Key(string key)
    {
        EngineHost.Press(key);
        EngineHost.RunFrame();
    }

    protected static string Text(string name) => EngineHost.FindAll<TMP_Text>().First(t => t.name == name).text;

    /// <summary>
    /// Opens the menu, with points as if banked by earlier runs, and plays the chosen class.
    /// </summary>
    protected static void Play(int points = 0)
    {
        Game.IncrementDiscoveryPoints(points);
        EngineHost.LoadScene("Menu");
        Click("Play");
        EngineHost.RunFrame();
    }

    /// <summary>
    /// Runs frames until the condition holds, failing after the given number of game seconds.
    /// </summary>
    protected static void RunUntil(Func<bool> condition, float seconds = 120)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < seconds * 50, "condition not reached");
            EngineHost.RunFrame();
        }
    }
}
