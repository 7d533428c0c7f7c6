// Test helpers: start the game on a prefs file of the test's own, run until something shows, and
// read what the stand-ins printed. The engine is static, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter printed = new StringWriter();
    protected readonly string prefs = Path.GetTempFileName();

    protected Play() { Console.SetOut(printed); }

    /// <summary>Writes the given prefs (key, value pairs), then boots to the menu.</summary>
    protected void Start(params object[] keysAndValues)
    {
        PlayerPrefs.UseFile(prefs);
        PlayerPrefs.DeleteAll();
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            string key = (string)keysAndValues[i];
            object v = keysAndValues[i + 1];
            if (v is int n) PlayerPrefs.SetInt(key, n);
            else if (v is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)v);
        }
        // A new launch, so no interstitial has shown yet.
        typeof(AdsManager).GetField("lastInterstitialDisplayTime", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, -300f);
        Host.Boot(prefs);
    }

    /// <summary>Boots at the given day and clicks Start, into the level that day leads to.</summary>
    protected void StartDay(int day, params object[] more)
    {
        Start(new object[] { "Days Survived", day }.Concat(more).ToArray());
        Click("Start");
        Loads(day > 0 ? "GameScene" : "TutorialScene");
    }

    protected static void Click(string name) { Assert.True(Host.Click(name), "no visible button " + name + "\n" + Host.Show()); }

    protected static bool Until(Func<bool> condition, float seconds)
    {
        for (int i = (int)(seconds * 60); i > 0 && !condition(); i--) EngineHost.Frame();
        return condition();
    }

    protected static void Must(Func<bool> condition, float seconds, string what)
    {
        Assert.True(Until(condition, seconds), what + " did not happen\n" + Host.Show());
    }

    /// <summary>Waits for the scene to load anew, then half a second more.</summary>
    protected static void Loads(string scene)
    {
        Must(() => Application.loadedLevelName == scene && Time.timeSinceLevelLoad < 0.05f, 5, "loading " + scene);
        Host.Wait(0.5f);
    }

    /// <summary>Taps through any rewards until the condition holds.</summary>
    protected static void TapThrough(Func<bool> condition, string what)
    {
        Must(() => { if (!Until(condition, 0.5f)) Host.Tap(); return condition(); }, 10, what);
    }

    protected static bool Visible(string button) { return Host.VisibleButtons().Any(b => b.buttonName == button); }

    /// <summary>Lets the water run out: no taps, the player turns at the jars until it is dry.</summary>
    protected static void RunDry() { Must(() => GameManager.Instance.gameOver, 60, "the water running out"); }

    protected static Player Hero { get { return Host.Player(); } }
    protected static float X { get { return Hero.transform.position.x; } }
    protected static bool Shows(string text) { return Host.Texts().Contains(text); }
    protected static bool ShowsLike(string start) { return Host.Texts().Any(t => t.StartsWith(start)); }
    protected string Printed { get { return printed.ToString(); } }

    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        int errors = EngineHost.ExceptionCount;
        PlayerPrefs.UseFile(null);
        File.Delete(prefs);
        Assert.True(errors == 0, "the engine counted " + errors + " exceptions:\n" + printed);
    }
}

/// <summary>Plays as a player would: makes for what it wants, jumps any jar or collectible in the
/// way of it (holding for tall ones, earlier when faster), and lets what it wants turn it round.</summary>
public static class Bot
{
    public static bool Run(Func<float[]> targets, Func<bool> done, float seconds)
    {
        for (int i = (int)(seconds * 60); i > 0; i--)
        {
            if (done()) return true;
            Player p = Host.Player();
            float x = p.transform.position.x, dir = p._direction == PlayerDirection.Right ? 1 : -1;
            float k = Math.Max(1f, Math.Abs(p.rigidbody2D.velocity.x) / 6f);
            var obstacles = UnityEngine.Object.FindObjectsOfType<Jar>()
                .Select(j => Tuple.Create(j.transform.position.x, j.GetComponent<BoxCollider2D>().size.y)).ToList();
            Collectible c = UnityEngine.Object.FindObjectOfType<Collectible>();
            if (c != null && c.activeObject != null && c.isInitialized) obstacles.Add(Tuple.Create(c.transform.position.x, 1.5f));
            var next = obstacles.Where(o => (o.Item1 - x) * dir > 0).OrderBy(o => Math.Abs(o.Item1 - x)).FirstOrDefault();
            if (next != null && !p.IsInMidAir() && !p.stoppedRunning)
            {
                float d = Math.Abs(next.Item1 - x);
                float[] want = targets();
                bool wanted = want.Any(t => Math.Abs(t - next.Item1) < 0.6f), beyond = want.Any(t => (t - next.Item1) * dir > 0.6f);
                if (!wanted && beyond && next.Item2 < 1.55f && d < 2.6f * k) { Host.Tap(); continue; }
                if (!wanted && beyond && next.Item2 >= 1.55f && d < 4f * k) { Host.Hold(0.4f); continue; }
            }
            EngineHost.Frame();
        }
        return done();
    }

    /// <summary>Full jars, and the house once every jar is home.</summary>
    public static float[] Jars()
    {
        var xs = UnityEngine.Object.FindObjectsOfType<Jar>().Where(j => !j.isEmpty).Select(j => j.transform.position.x).ToList();
        xs.AddRange(JarPoolManagerJars());
        if (GameManager.Instance.remainingJars <= 0) xs.Add(GameObject.FindGameObjectWithTag("House").transform.position.x);
        return xs.ToArray();
    }

    static float[] JarPoolManagerJars()
    {
        GameObject pool = GameObject.Find("JarPoolManager");
        if (pool == null) return new float[0];
        return pool.GetComponent<JarPoolManager>().jars.Where(j => !j.isEmpty && j.jar == null).Select(j => j.horizontalPosition).ToArray();
    }

    public static Func<float[]> To(float x) { return () => new[] { x }; }
}
