// The menu and loading scenes, made as the engine's loader would make them from their scene files.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Each index pairs a scene name with its builder. Application.LoadLevel and LoadLevelAsync
    /// find a scene by this name, loadedLevel reports the index, and registering an index again
    /// replaces its earlier pair.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(0, "MenuScene", Menu);
        EngineHost.RegisterScene(1, "LoadingScene", Loading);
        EngineHost.RegisterScene(2, "TutorialScene", Tutorial);
        EngineHost.RegisterScene(3, "GameScene", Game);
    }

    /// <summary>
    /// Runs while the engine is loading, so no Awake or OnEnable runs until this method has
    /// returned and every object exists. The references handed to the managers are therefore all
    /// set before their scripts wake.
    /// </summary>
    static void Menu()
    {
        GameObject gm = Obj("GameManager", null, 0, 0, 0, "GameManager");
        // Colour (1, 1, 1, 0) is white at zero alpha, so the white screen starts fully
        // transparent.
        SpriteRenderer white = Fill(SpriteObj("WhiteScreen", gm.transform, 0, 0, 40, 30), "color", new Color(1, 1, 1, 0));
        Add<GameManager>(gm, "whiteScreen", white, "fadeToColor", Color.white, "version", "1.0");
        Audio();
        MainCamera(5f);

        Transform main = Obj("Menu").transform;
        GameObject normal = Obj("Main Panel", main);
        Button("Start", normal.transform, 0, -2.5f, 3f, 1.2f);
        Button("Leaderboards", normal.transform, -6f, -4f, 2.5f);
        Button("Achievements", normal.transform, 5f, -1.5f, 2.5f);
        TextMesh day = Text("Day", normal.transform, 0, 3.8f);
        TextMesh distance = Text("Best Distance", normal.transform, 0, 3f);
        Transform aquaria = SpriteObj("Aquaria", normal.transform, -4f, 0.5f, 2, 3).transform;
        Transform jar = SpriteObj("Jar", aquaria, 1f, 0, 0.6f, 0.8f).transform;
        Transform wings = SpriteObj("Wings", aquaria, 0, 0.5f, 3, 1).transform;
        Transform ring = Obj("Power-up Ring", normal.transform, 4f, 0.5f).transform;
        // All seven sprites sit at the ring's own origin with the same 0.8 size; only the ring
        // transform itself has an offset.
        foreach (string p in new[] { "Taurus", "Pisces", "Virgo", "Capricorn", "Cancer", "Sagittarius", "Gemini" })
            SpriteObj(p, ring, 0, 0, 0.8f, 0.8f);

        GameObject dota = Obj("Special Day Panel", main, 0, 0, 0, null, false);
        Text("Special Day Title", dota.transform, 0, 3f, "Day of the Aquarius");
        Transform dotaYes = Obj("DOTA Yes Holder", dota.transform).transform;
        Button("DOTA Yes", dotaYes, 0, 0, 2.5f, 1.2f);
        Transform dotaNo = Obj("DOTA No Holder", dota.transform).transform;
        Button("DOTA No", dotaNo, 0, 0, 2.5f, 1.2f);
        GameObject dotaBg = SpriteObj("Special Day Backdrop", null, 0, 0, 18, 10, false).gameObject;
        ParticleSystem petals = Particles("Petals", null);

        // The panels hang off main at different offsets: options at x 16, reset at x 35 and
        // credits at (16.1, -9).
        Transform options = Obj("Options Panel", main, 16f, 0).transform;
        Text("Options Title", options, 0, 3.5f, "Options");
        GUIButton sfx = Button("SFX", options, -2f, 1f);
        GUIButton bgm = Button("BGM", options, 2f, 1f);
        Button("Reset", options, 0, -1f, 2.5f);
        Button("Credits", options, 0, -2.8f, 2.5f);
        GUIButton optionsButton = Button("Options", main, 7f, -4f, 2.2f);

        Transform reset = Obj("Reset Panel", main, 35f, 0).transform;
        Text("Reset Question", reset, 0, 2f, "Reset all progress?");
        Button("Yes", reset, -2f, -1f);
        Button("No", reset, 2f, -1f);

        Transform credits = Obj("Credits", main, 16.1f, -9f, 0.75f).transform;
        Transform creditsNormal = Text("Credits Text", credits, 0, 0, "A game by its developers.", false).transform;
        Transform creditsDota = Text("Special Day Credits Text", credits, 0, 0, "A game by its developers, for the Day of the Aquarius.", false).transform;
        Button("Hide Credits", main, 22f, -15f, 2.5f);

        // The borders, backdrop and gradient get null as their parent, so they do not move with
        // main.
        Transform lineUp = SpriteObj("Border Up", null, 0, 5.5f, 18, 0.2f).transform;
        Transform lineDown = SpriteObj("Border Down", null, 0, -2.25f, 18, 0.2f).transform;
        SpriteRenderer grad = SpriteObj("Credits Gradient", null, 0, 0, 18, 10);
        // The gradient starts hidden by turning off its renderer, not its object.
        grad.enabled = false;

        // MainMenuManager receives each object it drives as a name and value pair. The power-up
        // ring goes in under powerups, and the two holders, not their buttons, go in under dotaYes
        // and dotaNo.
        Add<MainMenuManager>(Obj("MainMenuManager"),
            "mainObject", main, "bgmOn", Blank("bgmOn"), "bgmOff", Blank("bgmOff"), "sfxOn", Blank("sfxOn"), "sfxOff", Blank("sfxOff"),
            "SFX", sfx, "BGM", bgm, "day", day, "distance", distance, "Aquaria", aquaria, "Jar", jar, "wings", wings,
            "lineUp", lineUp, "lineDown", lineDown, "DOTAObj", dota, "MainObj", normal, "DOTABG", dotaBg,
            "dotaYes", dotaYes, "dotaNo", dotaNo, "petals", petals, "optionsButton", optionsButton,
            "credits", credits, "creditsDota", creditsDota, "creditsNormal", creditsNormal, "grad", grad, "powerups", ring);
    }

    static void Loading()
    {
        MainCamera(6f);
        Transform letters = Obj("Loading Text", null, 0, -3f).transform;
        // Makes ten letters, one for each character of the ten-character LOADING..., spaced 0.6
        // apart and centred on the parent: letter 0 is at x -2.7 and letter 9 at 9 × 0.6 - 2.7 =
        // 2.7. The loop bound has to match the string's length, or Substring throws.
        for (int i = 0; i < 10; i++) Text("Letter " + i, letters, i * 0.6f - 2.7f, 0, "LOADING...".Substring(i, 1));
        // The letters list goes in empty, and the letter objects are children of the loading text.
        // The white screen starts transparent, as in the menu.
        Add<LoadingScreenManager>(Obj("LoadingScreenManager"),
            "loadingText", letters, "letters", new List<Transform>(), "loadJar", new Material("Loading Jar"),
            "hints", ListOf("Run into full jars to drink their water.", "Jump over empty jars: they only turn you round.",
                "Bring every jar of the day home before your water runs out.", "Hold the tap to jump higher."),
            "hintsText", Text("Hint", null, 0, -4.5f), "whiteScreen", Fill(SpriteObj("White Screen", null, 0, 0, 30, 20), "color", new Color(1, 1, 1, 0)));
    }
}
