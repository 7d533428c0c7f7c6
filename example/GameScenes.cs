// The tutorial and game scenes, made as the engine's loader would make them from their scene files.
// The numbers (speeds, forces, jar values, places) are picked so that the game plays as its scripts
// describe: a tap clears a small jar, the jars of a day can be brought home before the water runs out.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
    static readonly string[] powerUps = { "Taurus", "Pisces", "Virgo", "Capricorn", "Cancer", "Sagittarius" };

    /// <summary>The camera, which follows the player, with the screen's fixed elements as children.</summary>
    static Transform Hud()
    {
        Camera cam = MainCamera(6.34f);
        cam.transform.position = new Vector3(0, 4f, -10f);
        cam.gameObject.AddComponent<CameraController>();
        return Obj("HUD", cam.transform, 0, 0, 10f).transform;
    }

    static Player MakePlayer()
    {
        GameObject g = Obj("Player", null, 0, 4f, 0, "Player");
        g.AddComponent<Rigidbody2D>().fixedAngle = true;
        g.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        // The special day's sprites start inactive; ChangeSprite turns on the one it shows.
        System.Func<string, SpriteRenderer> look = n => SpriteObj(n, g.transform, 0, 0, 1f, 2f, !n.EndsWith(" Special"));
        SpriteRenderer run = look("Run"), runDota = look("Run Special"), stand = look("Stand");
        GameObject throwJar = Obj("ThrowJar", g.transform, 0.71f, 1.48f, -0.16f, null, false);
        throwJar.AddComponent<SpriteRenderer>().sprite = Blank("ThrowJar", 0.6f, 0.8f);
        throwJar.AddComponent<Rigidbody2D>();
        throwJar.AddComponent<CircleCollider2D>().radius = 0.3f;
        return Add<Player>(g,
            "jumpParticles", Particles("Jump Particles", g.transform), "landParticles", Particles("Land Particles", g.transform),
            "runParticles", Particles("Run Particles", g.transform), "waterParticles", Particles("Water Particles", g.transform),
            "waterDamageParticles", Particles("Water Damage Particles", g.transform),
            "dustCloudParticles", Particles("Dust Cloud", g.transform), "dustParticles", Particles("Dust", g.transform),
            "jumpParticleRightMat", new Material("Jump Right"), "jumpParticleLeftMat", new Material("Jump Left"),
            "ThrowJar", throwJar.transform, "_jumpForce", 600f, "_walkSpeed", 6f, "_worldGravity", new Vector2(0, -30f),
            "_holdJumpGravityScale", 0.3f, "CurrentSprite", run, "RunSprite", run, "JumpUpSprite", look("Jump Up"),
            "JumpDownSprite", look("Jump Down"), "DieSprite", look("Die"), "StandSprite", stand,
            "RunAnim", run.gameObject.AddComponent<Animator>(),
            "speedCurve", new CurveObject { curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)), duration = 3f },
            "petals", Particles("Petals", g.transform, false), "RunAnimDOTA", runDota.gameObject.AddComponent<Animator>(),
            "RunSpriteDOTA", runDota, "JumpUpSpriteDOTA", look("Jump Up Special"), "JumpDownSpriteDOTA", look("Jump Down Special"),
            "DieSpriteDOTA", look("Die Special"), "StandSpriteDOTA", look("Stand Special"));
    }

    static SpriteRenderer House(float x)
    {
        GameObject g = Obj("House", null, x, 2f, 0, "House");
        SpriteRenderer sprite = g.AddComponent<SpriteRenderer>();
        sprite.sprite = Blank("House", 3f, 4f);
        BoxCollider2D c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(3f, 20f);
        c.isTrigger = true;
        Add<House>(g, "leftSprite", SpriteObj("House Left", g.transform, -0.75f, 0, 1.5f, 4f).transform,
            "rightSprite", SpriteObj("House Right", g.transform, 0.75f, 0, 1.5f, 4f).transform);
        return sprite;
    }

    static List<SpriteRenderer> Lifebar(Transform hud)
    {
        Transform bar = Obj("Lifebar", hud, -9.5f, 4.2f).transform;
        Material water = new Material("Lifebar Water"), shadow = new Material("Lifebar Water Shadow");
        SpriteRenderer waterSprite = SpriteObj("Water", bar, 0, 0, 1f, 3f);
        waterSprite.tag = "LifebarWater";
        waterSprite.material = water;
        SpriteRenderer shadowSprite = SpriteObj("Water Shadow", bar, 0, 0, 1f, 3f);
        shadowSprite.material = shadow;
        SpriteRenderer glow = SpriteObj("Glow", bar, 0, 0, 1.5f, 3.5f);
        Add<waterring>(Obj("Water Ring", Obj("Water Ring Holder", bar, 0, 1.7f).transform), "radius", 0.3f);
        Add<Lifebar>(bar.gameObject, "waterMaterial", water, "waterShadowMaterial", shadow, "ripple", Particles("Ripple", bar),
            "glow", glow, "eyes", SpriteObj("Eyes", bar, 0, 1f, 0.6f, 0.3f), "bar", waterSprite.transform);
        return ListOf(waterSprite, shadowSprite, glow);
    }

    static Transform Window(string name, Transform hud)
    {
        Transform w = Obj(name, hud).transform;
        SpriteObj(name + " Frame", w, 0, 0, 12f, 8f);
        return w;
    }

    /// <summary>What both the tutorial and the game hold around the player: audio, terrain, house,
    /// life bar, pause menu, rewards, rate window, level-complete window and touch input.</summary>
    static void Common(Transform hud)
    {
        Transform pause = Obj("PauseMenu", hud).transform;
        GUIButton pauseButton = Button("Pause", pause, 10.2f, 5.4f, 1f, 1f);
        GUIButton resume = Button("Resume", pause, 10.2f, 5.4f, 1f, 1f);
        Transform others = Obj("Pause Buttons", pause).transform;
        Button("Menu", others, -2.5f, 0, 2f);
        Button("Reset", others, 2.5f, 0, 2f);
        Add<PauseMenu>(pause.gameObject, "pauseButton", pauseButton.gameObject, "playButton", resume.gameObject,
            "otherButtons", others.gameObject, "dayText", Text("Pause Day", others, 0, 2f));

        Transform rewards = Window("Rewards Window", hud);
        Add<RewardsManager>(Obj("RewardsManager"), "window", rewards.gameObject, "rewardSprite", SpriteObj("Reward", rewards, 0, 0.5f, 2f, 2f),
            "rewardName", Text("Reward Name", rewards, 0, 3f), "rewardDescription", Text("Reward Description", rewards, 0, -2.5f));

        Transform rate = Window("Rate Window", hud);
        Text("Rate Question", rate, 0, 2f, "Enjoying the game? Please rate it!");
        Button("Rate", rate, -3.5f, -2f, 2f);
        Button("Later", rate, 0, -2f, 2f);
        Button("Never", rate, 3.5f, -2f, 2f);
        Add<RateMeManager>(Obj("RateMeManager"), "rateWindow", rate.gameObject,
            "prize", new RewardObject { sprite = Blank("Gemini"), name = "Gemini", description = "Tap again in the air to jump twice." });

        Transform complete = Window("Level Complete Window", hud);
        Button("Level Complete Menu", complete, -2.5f, -2.5f, 2f);
        Button("Level Complete Next", complete, 2.5f, -2.5f, 2f);
        Add<LevelCompleteMenu>(Obj("LevelCompleteMenu"), "window", complete.gameObject, "gameover", Text("Level Result", complete, 0, 3f),
            "score", Text("Level Distance", complete, 0, 1.5f), "bonusScore", Text("Level Bonus", complete, 0, 0.5f),
            "newRecord", Text("Level Record", complete, 0, -0.8f, "New Record!"));

        Add<TouchInput>(Obj("TouchInput"));
    }

    static HillsGenerator Terrain(float height, float width)
    {
        return Add<HillsGenerator>(Obj("HillsGenerator"), "mat", new Material("Ground"), "TERRAIN_WIDTH", width,
            "TERRAIN_HEIGHT", height, "HILLCOUNT", 2, "RESOLUTION", 64);
    }

    static readonly float[] jarWidth = { 1f, 1.2f, 1.4f, 1f }, jarHeight = { 1.4f, 1.8f, 2.2f, 1.4f }, jarValue = { 30f, 45f, 60f, 30f };

    static Jar MakeJar(string name, Transform parent, float x, eJarSize size, bool empty, Transform flyTo, float height = 0, string label = null)
    {
        float w = jarWidth[(int)size], h = height > 0 ? height : jarHeight[(int)size], value = jarValue[(int)size];
        GameObject g = Obj(name, parent, x, 6f, 0.2f, "Jar");
        Rigidbody2D body = g.AddComponent<Rigidbody2D>();
        body.mass = 50f;
        body.fixedAngle = !empty;
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        SpriteRenderer full = SpriteObj("Full", g.transform, 0, 0, w, h), emptied = SpriteObj("Empty", g.transform, 0, 0, w, h);
        full.enabled = !empty;
        emptied.enabled = empty;
        if (label != null) Text("Label", g.transform, 0, h / 2f + 0.6f, label);
        GameObject ball = Obj("WaterBall", g.transform, 0, 0, -3f);
        ball.AddComponent<TrailRenderer>();
        Particles("Drops", ball.transform);
        WaterBall waterBall = Add<WaterBall>(ball, "originTransform", g.transform, "destTransform", flyTo);
        return Add<Jar>(g, "emptySprite", emptied, "fullSprite", full, "emptyMat", new Material("Empty Jar"), "fullMat", new Material("Full Jar"),
            "value", empty ? 0f : value, "maxValue", value, "isEmpty", empty, "size", size, "waterball", waterBall);
    }

    static void Tutorial()
    {
        Transform hud = Hud();
        Audio();
        Player player = MakePlayer();
        SpriteRenderer house = House(165f);
        List<SpriteRenderer> lifebar = Lifebar(hud);
        foreach (SpriteRenderer s in lifebar) s.enabled = false;

        GameObject collectible = Obj("Collectible", null, 0, 0, 0, "Collectible");
        collectible.AddComponent<SpriteRenderer>().sprite = Blank("Telescopium");
        BoxCollider2D pick = collectible.AddComponent<BoxCollider2D>();
        pick.isTrigger = true;
        SpriteObj("Collectible Glow", collectible.transform, 0, 0, 1.2f, 1.2f);
        Collectible telescopiumItem = Add<Collectible>(collectible, "collectList", ListOf(new CollectibleObject
        { name = "Telescopium", sprite = Blank("Telescopium"), x = 150f, type = eCollectibleType.Item, description = "An eye that finds what is hidden." }));

        Terrain(0.2f, 1000f);
        Transform jars = Obj("Tutorial Jars").transform;
        Transform lifebarTransform = lifebar[0].transform;
        System.Func<string, float, bool, string, Jar> jar = (n, x, empty, label) => MakeJar(n, jars, x, eJarSize.Small, empty, lifebarTransform, 0, label);
        Jar jar1 = jar("Jar 1", 10f, true, null);
        Jar jar2 = MakeJar("Jar 2", jars, 25f, eJarSize.Large, true, lifebarTransform, 3.5f);
        Jar full = jar("Jar 3", 45f, false, "Full Jar");
        Jar a1 = jar("Jar 4a", 55f, false, null), a2 = jar("Jar 4b", 65f, false, "Follow the arrows"), a3 = jar("Jar 4c", 75f, false, null);
        Jar b1 = jar("Jar 5a", 90f, false, null), b2 = jar("Jar 5b", 100f, false, "Running uses water"), b3 = jar("Jar 5c", 110f, false, null);
        Jar c1 = jar("Jar 6a", 120f, false, null), c2 = jar("Jar 6b", 130f, false, null), c3 = jar("Jar 6c", 140f, false, null);

        GameObject arrows = Obj("Arrows", hud, 0, 0, 0, null, false);
        Add<WaterIndicatorTutorial>(arrows, "houseSprite", house, "left", SpriteObj("Arrow Left", arrows.transform, -10f, 0),
            "right", SpriteObj("Arrow Right", arrows.transform, 10f, 0), "waterArrow", Blank("Water Arrow"), "houseArrow", Blank("House Arrow"));
        GameObject jarCount = Obj("Jar Count", hud, -7f, 4.6f, 0, null, false);
        Add<JarCounter>(Text("Jar Counter", jarCount.transform, 0, 0).gameObject);
        Transform checks = Obj("Progress Checks", hud, -4f, -5.6f).transform;
        List<SpriteRenderer> checkList = new List<SpriteRenderer>();
        for (int i = 0; i < 8; i++) checkList.Add(SpriteObj("Check " + i, checks, i * 0.8f, 0, 0.5f, 0.5f));
        GUIButton finder = Button("itemfinder", hud, 8f, 4.6f, 1.2f, 1.2f, "Telescopium", false);
        ItemFinder telescopium = Finder(finder.gameObject);
        Button("Skip", hud, 9.5f, -5.4f, 2f);

        Add<TutorialManager>(Obj("TutorialManager"),
            "textStatic", Text("Task", hud, 0, 4f), "textDynamic", Text("Praise", hud, 0, 1.5f),
            "tutorial1Jar", jar1.transform, "tutorial2Jar", jar2.transform, "tutorial3JarE", jar2.transform, "tutorial3JarF", full,
            "tutorial4Jar1", a1, "tutorial4Jar2", a2, "tutorial4Jar3", a3, "tutorial5Jar1", b1, "tutorial5Jar2", b2, "tutorial5Jar3", b3,
            "tutorial6Jar1", c1, "tutorial6Jar2", c2, "tutorial6Jar3", c3,
            "positiveWords", ListOf("Great!", "Well done!", "Nice!"), "dontJumpText", Text("Don't Jump", hud, 0, 3f, "DON'T JUMP", false).gameObject,
            "spawnPoints", ListOf(Spawn(eTutorialTask.TapToJump, 0f), Spawn(eTutorialTask.HoldToJumpLonger, 16f),
                Spawn(eTutorialTask.CollectWater, 30f), Spawn(eTutorialTask.ChangeDirection, 30f), Spawn(eTutorialTask.FollowTheArrows, 30f),
                Spawn(eTutorialTask.RunDepletesStamina, 80f), Spawn(eTutorialTask.CollectAllJars, 115f), Spawn(eTutorialTask.GoHome, 145f)),
            "black", Fill(SpriteObj("Black", hud, 0, 0, 30f, 20f), "color", new Color(0, 0, 0, 0)), "arrows", arrows.GetComponent<WaterIndicatorTutorial>(),
            "jarCount", jarCount, "lifebarSprites", lifebar, "progressChecks", checks, "checks", checkList,
            "telescopium", telescopium, "collectible", telescopiumItem);
        Common(hud);
    }

    static TutorialManager.SpawnPoints Spawn(eTutorialTask task, float x)
    {
        return new TutorialManager.SpawnPoints { task = task, spawnPoint = new Vector3(x, 4f, 0) };
    }

    static ItemFinder Finder(GameObject g)
    {
        return Add<ItemFinder>(g, "eye", g.GetComponent<SpriteRenderer>(), "eyeball", SpriteObj("Eyeball", g.transform, 0, 0, 0.5f, 0.5f),
            "sparkles", Obj("Finder Sparkles", g.transform, 0, 0, 0, null, false), "distanceText", Text("Finder Hint", g.transform, 0, -1f),
            "goodColor", new Color(0.4f, 1f, 0.4f), "badColor", new Color(1f, 0.4f, 0.4f), "gridLine", SpriteObj("Grid Line", g.transform, 0, -0.6f, 4f, 0.05f).gameObject,
            "colorActive", Color.white, "colorInactive", new Color(0.5f, 0.5f, 0.5f));
    }

    static void Game()
    {
        Transform hud = Hud();
        Audio();
        Player player = MakePlayer();
        SpriteRenderer house = House(0f);
        Lifebar(hud);

        Transform distance = Obj("DistanceCounter", hud, 0, 5.4f).transform;
        Add<DistanceCounter>(distance.gameObject, "direction", Text("Direction", distance, -1.5f, 0), "distance", Text("Distance", distance, 1.5f, 0));
        Add<DayCounter>(Text("DayCounter", hud, 0, 2f).gameObject);
        TextMesh counter = Text("JarCounter", hud, -7.5f, 4.6f);
        Add<JarCounter>(counter.gameObject);

        GameObject checkpoint = Obj("Checkpoint");
        checkpoint.AddComponent<SpriteRenderer>().sprite = Blank("Banner", 1f, 3f);
        BoxCollider2D gate = checkpoint.AddComponent<BoxCollider2D>();
        gate.size = new Vector2(2f, 12f);
        gate.isTrigger = true;
        Transform banner = Obj("Checkpoint Texts", checkpoint.transform, 0, 4f).transform;
        Add<Checkpoint>(checkpoint, "checkpointList", ListOf(
                new CheckpointData { name = "Aquarius West", x = -65f, text = "Where the western water bearers once filled their jars." },
                new CheckpointData { name = "The White Aquarius", x = 75f, text = "The white stone carrier still pours for those who walk this far." }),
            "distanceText", Text("Checkpoint Distance", checkpoint.transform, 0, 2.5f, "", true),
            "text", Text("Checkpoint Name", banner, 0, 0.22f), "underline", Text("Checkpoint Underline", banner, 0, -0.418f, "____"),
            "storyText", Text("Checkpoint Story", banner, 0, -1.15f));

        GameObject collectible = Obj("Collectible", null, 0, 0, 0, "Collectible");
        collectible.AddComponent<SpriteRenderer>().sprite = Blank("Collectible");
        BoxCollider2D pick = collectible.AddComponent<BoxCollider2D>();
        pick.isTrigger = true;
        SpriteObj("Collectible Glow", collectible.transform, 0, 0, 1.2f, 1.2f);
        Add<Collectible>(collectible, "collectList", ListOf(
            Item("Medium Jar", eCollectibleType.Jar, 25f, "Medium jars now appear: more water."),
            Item("Large Jar", eCollectibleType.Jar, -35f, "Large jars now appear: even more water."),
            Item("Vitality Jar", eCollectibleType.Jar, 50f, "Its water makes running cost less for a while."),
            Item("Taurus", eCollectibleType.PowerUp, -50f, "Run faster and spend less water."),
            Item("Pisces", eCollectibleType.PowerUp, 65f, "Draw the water of every jar nearby."),
            Item("Virgo", eCollectibleType.PowerUp, -70f, "Halve the waiting time of the other signs."),
            Item("Capricorn", eCollectibleType.PowerUp, 85f, "Run without spending water for a while."),
            Item("Cancer", eCollectibleType.PowerUp, -90f, "Restore some water."),
            Item("Sagittarius", eCollectibleType.PowerUp, 100f, "Turn round at once.")));

        Terrain(1f, 640f);

        Transform pool = Obj("JarPoolManager").transform;
        int[] counts = { 12, 8, 8, 4 };
        for (int s = 0; s < counts.Length; s++)
            for (int i = 0; i < counts[s]; i++) MakeJar(((eJarSize)s) + " Jar", pool, 0, (eJarSize)s, false, counter.transform);
        Add<JarPoolManager>(pool.gameObject, "distanceTrigger", 20f);

        Transform indicator = Obj("WaterIndicator", hud).transform;
        SpriteRenderer left = SpriteObj("Water Left", indicator, -10f, 0), right = SpriteObj("Water Right", indicator, 10f, 0);
        Sprite yes = Blank("Water Ahead");
        left.sprite = right.sprite = yes;
        left.enabled = right.enabled = false;
        Add<WaterIndicator>(indicator.gameObject, "houseSprite", house, "yesWater", yes, "noWater", Blank("No Water"), "left", left, "right", right,
            "waterArrow", yes, "houseArrow", Blank("House Arrow"));

        SpriteRenderer bigSprite = SpriteObj("Power-up Sprite", hud, 0, 1f, 1f, 1f);
        bigSprite.enabled = false;
        List<GUIButton> buttons = new List<GUIButton>();
        for (int i = 0; i < powerUps.Length; i++)
        {
            GUIButton b = Button(powerUps[i], hud, -5f + i * 2f, -5.3f, 1.2f, 1.2f, "Button_" + powerUps[i]);
            SpriteObj("Sparkle", b.transform, 0, 0, 1.5f, 1.5f);
            buttons.Add(b);
        }
        Transform manager = Obj("PowerUpManager").transform;
        PowerUp(Add<PowerUpTaurus>(Obj("Taurus", manager), "maxSpeedFactor", 2f, "moveDamageFactor", 0.5f), 20f, 5f, bigSprite);
        PowerUp(Add<PowerUpPisces>(Obj("Pisces", manager), "radius", 50f), 30f, 0.5f, bigSprite);
        PowerUp(Add<PowerUpVirgo>(Obj("Virgo", manager), "cooldownFactor", 0.5f), 30f, 1f, bigSprite);
        PowerUp(Add<PowerUpCapricorn>(Obj("Capricorn", manager), "speedFactor", 1.5f), 30f, 5f, bigSprite);
        PowerUp(Add<PowerUpCancer>(Obj("Cancer", manager), "life", 40f), 25f, 0.5f, bigSprite);
        PowerUp(Obj("Sagittarius", manager).AddComponent<PowerUpSagittarius>(), 10f, 0.5f, bigSprite);
        Add<PowerUpManager>(manager.gameObject, "powerUpButtons", buttons);
        GameObject jarPowerUps = Obj("JarPowerUpManager");
        Add<JarVitality>(Obj("JarVitality", jarPowerUps.transform), "waterColor", new Color(0.4f, 1f, 0.5f),
            "duration", 10f, "moveDamageFactor", 0.4f, "type", eJarPowerUpType.Vitality);
        jarPowerUps.AddComponent<JarPowerUpManager>();

        Finder(Button("itemfinder", hud, 8f, 4.6f, 1.2f, 1.2f, "ItemFinder").gameObject);
        Best(PlayerDirection.Left);
        Best(PlayerDirection.Right);

        Transform back = Obj("BackgroundManager", null, 0, 3f, 5f).transform;
        back.localScale = new Vector3(3f, 3f, 1f);
        Add<BackgroundManager>(back.gameObject, "bg1", SpriteObj("Background 1", back, 0, 0, 10.23835f, 4f).transform,
            "bg2", SpriteObj("Background 2", back, 10.23835f, 0, 10.23835f, 4f).transform);
        Transform people = Obj("DOTAPeople", null, 0, 3f, 4f).transform;
        SpriteRenderer p1 = SpriteObj("People 1", people, 0, 0, 29.75f, 6f, false), p2 = SpriteObj("People 2", people, 29.75f, 0, 29.75f, 6f, false);
        Add<DOTAPeople>(people.gameObject, "t1", p1.gameObject, "t2", p2.gameObject, "bg1", p1.transform, "bg2", p2.transform);

        Add<AchievementManager>(Obj("AchievementManager"));
        Obj("AdsManager").AddComponent<AdsManager>();
        Transform over = Window("Game Over Window", hud);
        Button("Game Over Menu", over, -2.5f, -2.5f, 2f);
        Button("Game Over Reset", over, 2.5f, -2.5f, 2f);
        Add<GameOverMenu>(Obj("GameOverMenu"), "window", over.gameObject, "gameover", Text("Game Over Result", over, 0, 3f),
            "score", Text("Game Over Distance", over, 0, 1.5f), "newRecord", Text("Game Over Record", over, 0, 0, "New Record!"));
        Add<Sparkle>(SpriteObj("Sparkle", hud, 8f, 4.6f, 1.5f, 1.5f).gameObject, "rotation", new Vector3(0, 0, 2f));
        Common(hud);
    }

    static CollectibleObject Item(string name, eCollectibleType type, float x, string description)
    {
        return new CollectibleObject { name = name, sprite = Blank(name), x = x, type = type, offsetY = 0.5f, description = description };
    }

    static void PowerUp(PowerUp p, float coolDown, float duration, SpriteRenderer bigSprite)
    {
        Fill(p, "coolDown", coolDown, "duration", duration, "loadingMaterial", new Material(p.name + " Loading"),
            "powerUpSprite", bigSprite, "sprite", Blank(p.name), "buttonMaterial", new Material(p.name + " Button"));
    }

    static void Best(PlayerDirection dir)
    {
        GameObject g = Obj("BestDistanceIndicator " + dir);
        g.AddComponent<SpriteRenderer>().sprite = Blank("Best Distance Flag", 0.5f, 3f);
        Add<BestDistanceIndicator>(g, "text", Text("Best Distance", g.transform, 0, 3.5f), "dir", dir);
    }
}
