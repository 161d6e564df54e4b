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

    // Title → Worlds → world → Levels → level → Play, the level (and the given prefs) unlocked first
    public static string Play(int world = 1, int level = 1, params string[] unlocked) {
        Start();
        // Level 1 is always open. Others need "BlockLevel" + world + level, e.g. world 3 level 10
        // gives "BlockLevel310".
        if (level > 1)
            PlayerPrefs.SetInt("BlockLevel" + world + level, 1);
        foreach (string key in unlocked)
            PlayerPrefs.SetInt(key, 1);
        return Do("tap Play", "tap World" + world, "tap Level" + level);
    }

    public static string Shoot(float x = -23f, float y = -6f) {
        // With the defaults, the drag pulls 3 left and 2 down from the touch point.
        return Do("touch -20 -4", $"drag {x} {y}", "release");
    }

    // runs frames until the condition holds (at most the given seconds)
    public static void WaitUntil(System.Func<bool> condition, float seconds = 10f) {
        // The final check makes a timeout fail the test rather than pass silently.
        for (float t = 0; t < seconds && !condition(); t += Time.fixedDeltaTime)
            Engine.Frame(Time.fixedDeltaTime);
        Assert.True(condition());
    }

    public static T Find<T>(string name = null) where T : Component {
        // FindObjectsOfType skips inactive objects. First throws when nothing matches; with no
        // name, any match is returned.
        return Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);
    }

    // builds objects as a level prefab holds them: Awake once all is set
    public static void Prop(System.Action build) {
        Engine.Build(build);
    }

    // what the physics sends when two objects begin to touch
    public static void Collide(GameObject a, GameObject b, float speed = 5f) {
        // Each side gets the other's collider, with opposite relative velocities. Contact points
        // are left unset.
        a.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b.GetComponent<Collider2D>(), relativeVelocity = new Vector2(speed, 0) });
        b.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a.GetComponent<Collider2D>(), relativeVelocity = new Vector2(-speed, 0) });
    }

    public static void Enter(GameObject trigger, GameObject other) {
        // If either object has no Collider2D, the other side receives null.
        trigger.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
        other.SendMessage("OnTriggerEnter2D", trigger.GetComponent<Collider2D>());
    }

    // a piece of a level prop: sprite, box collider, body, particles, a sound
    public static GameObject Thing(string name, float x, float y, string tag = null, RigidbodyType2D type = RigidbodyType2D.Kinematic, Transform parent = null) {
        GameObject go = Build.Obj(name, parent ?? GM.GetBirdTransform(0).parent, x, y, tag);
        Build.Sprite(go);
        // Unlike the circle props in PropsWorld3Tests, this one has a 1×1 box collider.
        Build.Box(go, 1, 1);
        Build.Body(go, type);
        Build.Particles(go.transform);
        Build.Add<AudioSource>(go, a => a.clip = Build.Sound(name));
        return go;
    }

    public static GameObject BirdObject(int index) => GM.GetBirdTransform(index).gameObject;

    public static bool Dead(int bird) => GM.GetBirdTransform(bird).GetComponent<BirdStateManager>().currentProjectileState == CurrentProjectileState.DIE;

    public static GameManager GM => GameManager.instance;

    public static void NoErrors() {
        Assert.Empty(Engine.exceptions);
    }
}
