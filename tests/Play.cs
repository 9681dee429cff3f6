// Shared steps for the tests: a fresh start in its own folder, taps, texts, the saved file and
// the console. The engine stand-in is static, so the tests run one at a time.
using System;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // Starts the game as the program does, in a new data folder unless one is given (a restart).
    public static string Start(string folder = null)
    {
        folder = folder ?? Directory.CreateTempSubdirectory("game-tests-").FullName;
        Host.Start(folder);
        return folder;
    }

    // A press as a player makes it, then a few frames for what it starts.
    public static void Tap(string path, string method = "click", float wait = 0.2f)
    {
        Assert.NotNull(Host.Find(path));
        Host.Press(path, method);
        Host.Wait(wait);
    }

    // Waits (up to the time given) until the condition holds.
    public static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += Host.FRAME)
        {
            EngineLoop.Step(Host.FRAME);
        }
        return condition();
    }

    public static string Text(string path)
    {
        GameObject go = Host.Find(path);
        return go == null ? null : go.GetComponent<Text>().text;
    }

    public static bool Shown(string path)
    {
        return Host.Find(path) != null;
    }

    public static JsonData Saved(string folder)
    {
        return JsonMapper.ToObject(File.ReadAllText(Path.Combine(folder, "playerData.json")));
    }

    // What the game prints while the action runs.
    public static string Console(Action action)
    {
        TextWriter old = System.Console.Out;
        StringWriter captured = new StringWriter();
        System.Console.SetOut(captured);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(old);
        }
        return captured.ToString();
    }
}
