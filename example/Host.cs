// The host's part: starts the game on the stand-in engine, runs frames, feeds the mouse the way a
// player's finger would, and reads what the screen shows. It holds no game logic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    public const string Usage = "commands: click NAME | tap | hold SECONDS | wait SECONDS | background | foreground | screen";

    /// <summary>Registers the scenes, sets a 16:9 screen, names the prefs file and shows the menu.</summary>
    public static void Boot(string prefsFile)
    {
        Scenes.Register();
        // The project's Script Execution Order: buttons update first, so that a press on one is
        // flagged before the player reads the touch.
        EngineHost.SetExecutionOrder(typeof(GUIButton), -100);
        UnityEngine.Screen.SetResolution(1280, 720, false);
        PlayerPrefs.UseFile(prefsFile);
        EngineHost.Start("MenuScene");
        EngineHost.Frame();
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / EngineHost.FrameTime); i > 0; i--) EngineHost.Frame();
    }

    static string NameOf(GUIButton b) { return string.IsNullOrEmpty(b.buttonName) ? b.name : b.buttonName; }

    public static IEnumerable<GUIButton> VisibleButtons()
    {
        return UnityEngine.Object.FindObjectsOfType<GUIButton>().Where(b =>
        {
            SpriteRenderer r = b.GetComponentInChildren<SpriteRenderer>();
            return r != null && r.isVisible && b.collider2D != null;
        });
    }

    static void Press(Vector3 at, float seconds)
    {
        EngineHost.SetMouse(at, true);
        EngineHost.Frame();
        Wait(seconds);
        EngineHost.SetMouse(at, false);
        EngineHost.Frame();
    }

    /// <summary>Presses and releases on the named visible button, where its own raycast finds it.</summary>
    public static bool Click(string name)
    {
        GUIButton button = VisibleButtons().FirstOrDefault(b => NameOf(b) == name);
        if (button == null) return false;
        Vector3 centre = button.transform.position;
        Press(Camera.main.WorldToScreenPoint(centre), 0);
        return true;
    }

    /// <summary>A point of the screen with no button under it.</summary>
    static Vector3 FreePoint()
    {
        int mask = 1 << LayerMask.NameToLayer("GUIButton");
        for (float y = 0.5f; y < 1f; y += 0.05f)
            for (float x = 0.3f; x < 0.8f; x += 0.1f)
            {
                Vector3 p = new Vector3(UnityEngine.Screen.width * x, UnityEngine.Screen.height * y, 0);
                if (Physics2D.Raycast(Camera.main.ScreenToWorldPoint(p), Vector2.zero, 1000f, mask).collider == null) return p;
            }
        return new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height * 0.75f, 0);
    }

    public static void Tap() { Press(FreePoint(), 0); }
    public static void Hold(float seconds) { Press(FreePoint(), seconds); }

    public static void Background() { EngineHost.SendApplicationPause(true); EngineHost.Frame(); }
    public static void Foreground() { EngineHost.SendApplicationPause(false); EngineHost.Frame(); }

    public static Player Player()
    {
        GameObject g = GameObject.FindGameObjectWithTag("Player");
        return g == null ? null : g.GetComponent<Player>();
    }

    /// <summary>Every text on an active object whose renderer is on, whose place is on the screen and
    /// that has not faded out, in the order the scene made them.</summary>
    public static List<string> Texts()
    {
        return UnityEngine.Object.FindObjectsOfType<TextMesh>()
            .Where(t => t.renderer != null && t.renderer.isVisible && t.text != "" && t.color.a > 0).Select(t => t.text).ToList();
    }

    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("scene " + Application.loadedLevelName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
        s.AppendLine("texts: " + string.Join(" | ", Texts()));
        s.AppendLine("buttons: " + string.Join(", ", VisibleButtons().Select(NameOf)));
        Player p = Player();
        if (p != null)
            s.AppendLine("player: x " + p.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture) + ", facing " + p._direction +
                ", life " + p.GetCurrentLife().ToString("0", CultureInfo.InvariantCulture));
        return s.ToString().TrimEnd();
    }

    /// <summary>Runs one typed command and returns what it answers.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "", rest = words.Length > 1 ? words[1].Trim() : "";
        float seconds;
        bool number = float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
        switch (verb)
        {
            case "click": return rest != "" && Click(rest) ? "clicked " + rest : "no visible button " + rest;
            case "tap": Tap(); return "tapped";
            case "hold": if (!number) break; Hold(seconds); return "held " + rest + " s";
            case "wait": if (!number) break; Wait(seconds); return "waited " + rest + " s";
            case "background": Background(); return "in the background";
            case "foreground": Foreground(); return "in the foreground";
            case "screen": return Show();
        }
        return Usage;
    }
}
