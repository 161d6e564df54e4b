using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example as a player would: the same commands, the same scenes.
public static class Session {
    public static string Start(string scene = "Title") {
        return PlayHost.Start(null, scene);
    }

    public static string Do(params string[] lines) {
        return string.Concat(lines.Select(PlayHost.Do));
    }

    // Title → Worlds → world → Levels → level → Play
    public static string Play(int world = 1, int level = 1) {
        Start();
        if (level > 1)
            PlayerPrefs.SetInt("BlockLevel" + world + level, 1);
        return Do("tap Play", "tap World" + world, "tap Level" + level);
    }

    public static string Shoot(float x = -23f, float y = -6f) {
        return Do("touch -20 -4", $"drag {x} {y}", "release");
    }

    // runs frames until the condition holds (at most the given seconds)
    public static void WaitUntil(System.Func<bool> condition, float seconds = 10f) {
        for (float t = 0; t < seconds && !condition(); t += Time.fixedDeltaTime)
            Engine.Frame(Time.fixedDeltaTime);
        Assert.True(condition());
    }

    public static T Find<T>(string name = null) where T : Component {
        return Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);
    }

    public static GameManager GM => GameManager.instance;

    public static void NoErrors() {
        Assert.Empty(Engine.exceptions);
    }
}
