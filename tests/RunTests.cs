/*
 * Plays real days and checks running, hill building, jumping, jars, indicator arrows, star-sign
 * buttons, collectibles, checkpoints and best-distance markers. Input goes through the shared Host
 * and the Bot runner. Ground gives the height of the Ground layer under an x and is used wherever
 * something must stand on the terrain. Several tests call StartDay a second time to check another
 * setup within the same test. Waiting uses fixed Host.Wait spans, or Must and Bot.Run, which take
 * a condition and a time limit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
    static float Ground(float x)
    {
        // Casts straight down from y 100 over 1000 units, against the Ground layer's mask only,
        // and returns the hit's y. With no hit, Unity's default hit point is zero, so a gap reads
        // as height 0.
        return Physics2D.Raycast(new Vector2(x, 100f), Vector2.up * -1f, 1000f, 1 << LayerMask.NameToLayer("Ground")).point.y;
    }

    [Fact]
    public void PlayerRunsTheCameraFollowsTilesLeapfrogAndWaterDrainsEveryFiveUnits()
    {
        StartDay(2);
        Transform bg1 = GameObject.Find("Background 1").transform, bg2 = GameObject.Find("Background 2").transform;
        // tiles is the sum of both background x positions, so a move of either tile changes it.
        // That change is the leapfrog signal the bot waits for later.
        float x0 = X, tiles = bg1.position.x + bg2.position.x;
        Host.Wait(0.5f);
        // After 0.5 s the player has moved more than 2.5 units either way, and the camera sits on
        // the player's x to two decimals.
        Assert.True(Mathf.Abs(X - x0) > 2.5f);
        Assert.Equal(X, Camera.main.transform.position.x, 2);
        Assert.True(ShowsLike(X > 0 ? "East" : "West"));
        // The distance label reads like "12.3 m", and its number must match the player's distance
        // from zero within 1 unit.
        Assert.Contains(Host.Texts(), t => t.EndsWith(" m") && Mathf.Abs(float.Parse(t.Split(' ')[0]) - Mathf.Abs(X)) < 1f);
        // Life drops by 5 per whole 5 units run: at distance 12, (int)(12/5) = 2, so 100 - 10 =
        // 90.
        Assert.Equal(100f - 5f * (int)(Mathf.Abs(X) / 5f), Hero.GetCurrentLife());
        Host.Wait(3f);
        // About 3.5 s in, the Day 2 banner is gone.
        Assert.False(Shows("Day 2"));
        // The bot collects jars until a tile moves. The two tiles then stand 30.7 apart, to one
        // decimal.
        Assert.True(Bot.Run(Bot.Jars, () => tiles != bg1.position.x + bg2.position.x, 30), Host.Show());
        Assert.Equal(30.7f, Mathf.Abs(bg1.position.x - bg2.position.x), 1);
    }

    [Fact]
    public void HillsAreGeneratedAheadOfThePlayer()
    {
        StartDay(1, "Capricorn", "Unlocked", "Taurus", "Unlocked");
        // Must waits for a right-facing start, since the runs below head to x 1000.
        Must(() => Hero._direction == PlayerDirection.Right, 1, "facing right");
        // Capricorn is used first, and the bot runs until the player is on the ground at no more
        // than 1.1 times normal speed, so Taurus starts from there.
        Click("Capricorn");
        Bot.Run(Bot.To(1000f), () => !Hero.IsInMidAir() && Hero.speedFactor < 1.1f, 8);
        Click("Taurus");
        // More than one edge collider means a second stretch of hills has been built.
        Assert.True(Bot.Run(Bot.To(1000f), () => Object.FindObjectsOfType<EdgeCollider2D>().Length > 1, 40), Host.Show());
        // 200 units ahead of the player, the ground already has a surface above -10.
        Assert.True(Ground(X + 200f) > -10f);

        // A turn while the next stretch is being built: the stretch behind is built once and the
        // one under the player stays. No runner covers the 340 units in time, so the player is put there.
        StartDay(1);
        Must(() => Hero._direction == PlayerDirection.Right, 1, "facing right");
        // The player is put at 170, then after 0.1 s moved to -170 and turned, so the turn comes
        // while the stretch being built is still unfinished.
        Hero.transform.position = new Vector3(170f, 10f, 0);
        Host.Wait(0.1f);
        Hero.transform.position = new Vector3(-170f, 10f, 0);
        Hero.ChangeDirection();
        Host.Wait(2f);
        // Some collider must cover the player's x, within 640 units past its own position.
        Assert.Contains(Object.FindObjectsOfType<EdgeCollider2D>(), e => e.transform.position.x < X && X < e.transform.position.x + 640f);
    }

    [Fact]
    public void TapJumpsHoldingJumpsHigherAndGeminiAllowsADoubleJump()
    {
        StartDay(2);
        // top follows the highest y reached until the player lands.
        float y0 = Hero.transform.position.y, top = y0;
        Host.Tap();
        Until(() => { top = System.Math.Max(top, Hero.transform.position.y); return !Hero.IsInMidAir(); }, 2);
        float tap = top - y0;
        // A tap rises more than 1.5 units.
        Assert.True(tap > 1.5f);
        Host.Wait(0.3f);
        y0 = top = Hero.transform.position.y;
        // Holding for 0.4 s must rise at least 1 unit more than a tap.
        Host.Hold(0.4f);
        Until(() => { top = System.Math.Max(top, Hero.transform.position.y); return !Hero.IsInMidAir(); }, 3);
        Assert.True(top - y0 > tap + 1f);
        // Without Gemini, a second tap 0.3 s into a jump must not add upward speed.
        Host.Tap();
        Host.Wait(0.3f);
        float vy = Hero.rigidbody2D.velocity.y;
        Host.Tap();
        Assert.True(Hero.rigidbody2D.velocity.y <= vy);

        // With Gemini unlocked, the same second tap adds more than 5 to the vertical speed.
        StartDay(2, "Gemini", "Unlocked");
        Host.Tap();
        Host.Wait(0.3f);
        vy = Hero.rigidbody2D.velocity.y;
        Host.Tap();
        Assert.True(Hero.rigidbody2D.velocity.y > vy + 5f);
    }

    [Fact]
    public void ButtonPressesDoNotJumpButATapDoes()
    {
        StartDay(2, "Taurus", "Unlocked");
        // No "Run Special" object exists at the start.
        Assert.Null(GameObject.Find("Run Special"));
        Host.Wait(0.5f);
        // Each button click must leave the player grounded and within 1.5 units of the surface.
        // The button's name is the assert message.
        foreach (string button in new[] { "Pause", "Resume", "Taurus", "itemfinder" })
        {
            Click(button);
            Host.Wait(0.5f);
            Assert.False(Hero.IsInMidAir(), button);
            Assert.True(Hero.transform.position.y - Ground(X) < 1.5f, button);
        }
        // A plain tap still jumps, so the grounded checks above are not from jumping being off.
        Host.Tap();
        Assert.True(Hero.IsInMidAir());
    }

    [Fact]
    public void FullJarsGiveWaterAndTurnEmptyJarsOnlyTurnFarJarsKeepTheirState()
    {
        StartDay(2);
        JarPoolManager pool = JarPoolManager.Instance;
        // Day 2 has six jar slots, and the counter text shows 6.
        Assert.Equal(6, pool.jars.Count);
        Assert.Equal("6", GameObject.Find("JarCounter").GetComponent<TextMesh>().text);
        // At least one slot starts hidden with no jar object attached.
        Assert.Contains(pool.jars, j => j.hidden && j.jar == null);
        PlayerDirection dir = Hero._direction;
        // Collecting the first jar turns the player, and life reads 100 afterward.
        Must(() => GameManager.Instance.remainingJars == 5, 5, "a jar collected");
        Assert.NotEqual(dir, Hero._direction);
        Assert.Equal(100f, Hero.GetCurrentLife());
        Assert.Equal("5", GameObject.Find("JarCounter").GetComponent<TextMesh>().text);
        Host.Wait(0.3f);
        // The collected jar stays as an empty jar with its water ball still rendered.
        Assert.Contains(pool.jars, j => j.jar != null && j.jar.isEmpty && j.jar.waterball.renderer.enabled);
        Must(() => GameManager.Instance.remainingJars == 4, 6, "the jar on the other side");
        dir = Hero._direction;
        // Reaching the empty jar turns the player without counting it, so 4 remain and life is
        // below 100.
        Must(() => Hero._direction != dir, 6, "a turn at the empty jar");
        Assert.Equal(4, GameManager.Instance.remainingJars);
        Assert.True(Hero.GetCurrentLife() < 100f);
        JarData gone = null;
        // The bot runs until a slot is hidden while empty, then until it has a jar again. That
        // returning jar must still be empty.
        Assert.True(Bot.Run(Bot.Jars, () => (gone = pool.jars.FirstOrDefault(j => j.hidden && j.isEmpty)) != null, 20), Host.Show());
        Assert.True(Bot.Run(Bot.Jars, () => gone.jar != null, 20), Host.Show());
        Assert.True(gone.jar.isEmpty);

        // A slot that comes back while its size has no free pooled jar stays without one.
        Field<System.Collections.Generic.List<Jar>>(pool, "jarPool").Clear();
        // far is the first hidden slot. Once it is shown again with the pool emptied, its jar
        // stays null.
        JarData far = pool.jars.First(j => j.hidden);
        Assert.True(Bot.Run(Bot.Jars, () => !far.hidden, 30), Host.Show());
        Assert.Null(far.jar);
    }

    [Fact]
    public void ArrowsPointToFullJarsOffScreenWarnOfNoWaterAndPointHomeAtTheEnd()
    {
        StartDay(1);
        WaterIndicator arrows = Object.FindObjectOfType<WaterIndicator>();
        Host.Wait(0.2f);
        // At the start, the left arrow shows Water Ahead.
        Assert.True(arrows.left.enabled && arrows.left.sprite.name == "Water Ahead");
        // After two jars, running right past x 12 turns the right arrow to No Water.
        Must(() => GameManager.Instance.remainingJars == 1, 10, "two jars");
        Bot.Run(Bot.To(1000f), () => X > 12f && Hero._direction == PlayerDirection.Right, 10);
        Must(() => arrows.right.enabled && arrows.right.sprite.name == "No Water", 1, "the no-water warning");

        StartDay(1);
        arrows = Object.FindObjectOfType<WaterIndicator>();
        // Once every jar is in, the right arrow points to the house.
        Assert.True(Bot.Run(Bot.Jars, () => GameManager.Instance.remainingJars == 0, 30), Host.Show());
        Must(() => arrows.right.enabled && arrows.right.sprite.name == "House Arrow", 1, "the house arrow");

        StartDay(1, "Pisces", "Unlocked");
        arrows = Object.FindObjectOfType<WaterIndicator>();
        // Waits for the player to head left between x -8 and -3 while every slot holds a jar, so
        // Pisces can take all of them.
        Must(() => arrows.left.enabled && arrows.left.sprite.name == "Water Ahead" && X > -8f && X < -3f && Hero._direction == PlayerDirection.Left && JarPoolManager.Instance.jars.All(j => j.jar != null), 10, "a water arrow with every jar in reach");
        // Pisces then leaves no jars remaining, and both arrows go off.
        Click("Pisces");
        Host.Wait(0.2f);
        Assert.Equal(0, GameManager.Instance.remainingJars);
        Assert.False(arrows.left.enabled || arrows.right.enabled);
    }

    [Fact]
    public void StarSignButtonsWorkWithCooldownsAndLockedOnesAreHidden()
    {
        // near counts the full jars within 50 units. At least two are needed so Pisces has
        // something to take.
        StartDay(2, "Taurus", "Unlocked", "Pisces", "Unlocked", "Capricorn", "Unlocked", "Cancer", "Unlocked", "Sagittarius", "Unlocked");
        var names = Host.VisibleButtons().Select(b => b.buttonName).ToList();
        int near = JarPoolManager.Instance.activeJars.Count(j => !j.isEmpty && Mathf.Abs(j.transform.position.x - X) <= 50f);
        Assert.True(near >= 2);
        Click("Pisces");
        // Pisces collects exactly those jars, so six minus near remain.
        Assert.Equal(6 - near, GameManager.Instance.remainingJars);
        PlayerDirection dir = Hero._direction;
        // Sagittarius turns the player.
        Click("Sagittarius");
        Assert.NotEqual(dir, Hero._direction);
        // The unlocked Taurus has a visible button. Virgo was not seeded and has none.
        Assert.Contains("Taurus", names);
        Assert.DoesNotContain("Virgo", names);
        // Taurus doubles the speed and shows the power-up sprite.
        Click("Taurus");
        Assert.Equal(2f, Hero.speedFactor);
        Assert.True(GameObject.Find("Power-up Sprite").GetComponent<SpriteRenderer>().enabled);
        // After 5.5 s the speed is back to 1 and Taurus is on cooldown, so a second click leaves
        // it at 1.
        Host.Wait(5.5f);
        Assert.Equal(1f, Hero.speedFactor);
        Assert.True(GameObject.Find("Taurus").GetComponent<PowerUpTaurus>().onCoolDown);
        Click("Taurus");
        Assert.Equal(1f, Hero.speedFactor);
        float life = Hero.GetCurrentLife();
        // Cancer adds 40 life, capped at 100: from 75 it gives 100, from 50 it gives 90.
        Click("Cancer");
        Assert.Equal(System.Math.Min(100f, life + 40f), Hero.GetCurrentLife());
        // For 2 s after Capricorn, life does not fall.
        Click("Capricorn");
        life = Hero.GetCurrentLife();
        Host.Wait(2f);
        Assert.True(Hero.GetCurrentLife() >= life);

        // With Virgo clicked after Taurus, Taurus's cooldown reads 10.
        StartDay(2, "Virgo", "Unlocked", "Taurus", "Unlocked");
        Click("Taurus");
        Click("Virgo");
        Assert.Equal(10f, GameObject.Find("Taurus").GetComponent<PowerUpTaurus>().coolDown);
    }

    [Fact]
    public void VitalityJarLowersTheRunningCostForAWhileAndTintsTheWater()
    {
        StartDay(3, "Vitality Jar", "Unlocked");
        // Takes the Vitality slot nearest zero.
        JarData vitality = JarPoolManager.Instance.jars.Where(j => j.size == eJarSize.Vitality).OrderBy(j => Mathf.Abs(j.horizontalPosition)).First();
        // Stops once the slot or its jar is empty, meaning the jar has been taken.
        Assert.True(Bot.Run(Bot.To(vitality.horizontalPosition), () => vitality.isEmpty || (vitality.jar != null && vitality.jar.isEmpty), 40), Host.Show());
        Host.Wait(0.6f);
        // moveDamage reads 2 after collecting it.
        Assert.Equal(2f, Field<float>(Hero, "moveDamage"));
        // The lifebar water's _Tint has a green channel of 1.
        Assert.Equal(1f, GameObject.FindGameObjectWithTag("LifebarWater").renderer.sharedMaterial.GetColor("_Tint").g);
        Assert.Contains("VITALITY unlocked", Printed);
    }

    [Fact]
    public void CollectiblesStandOnTheGroundUnlockQueueARewardAndTurnThePlayer()
    {
        StartDay(2);
        Collectible c = Collectible.Instance;
        // The first collectible is the Medium Jar, standing 1 unit above the ground at x 25.
        Assert.Equal("Medium Jar", c.activeObject.name);
        Assert.Equal(Ground(25f) + 1f, c.transform.position.y, 2);
        Must(() => ShowsLike("Go East 2"), 1, "the finder's hint");
        // Picking it up unlocks the Medium Jar, turns the player left, queues a reward and moves
        // the collectible on to another item.
        Assert.True(Bot.Run(Bot.To(25f), () => Jar.IsUnlocked("Medium Jar"), 30), Host.Show());
        Assert.Equal(PlayerDirection.Left, Hero._direction);
        Assert.True(RewardsManager.Instance.HasRewards());
        Assert.NotEqual("Medium Jar", c.activeObject.name);
        // The finder then gives a new hint.
        Click("itemfinder");
        Must(() => ShowsLike("Go "), 1, "the finder's hint");
    }

    [Fact]
    public void CheckpointBannerShowsItsDistanceAndEnteringShowsItsNameAndStory()
    {
        StartDay(2, "Large Jar", "Unlocked", "Taurus", "Unlocked");
        // With these unlocks the checkpoint stands at -65, and its banner shows 65 m.
        Assert.Equal("65 m", GameObject.Find("Checkpoint Distance").GetComponent<TextMesh>().text);
        Assert.Equal(-65f, GameObject.Find("Checkpoint").transform.position.x);
        // Entering it shows its name and story text.
        Assert.True(Bot.Run(Bot.To(-65f), () => Shows("Aquarius West"), 40), Host.Show());
        Assert.True(ShowsLike("Where the western"));

        // before marks where new output starts, so AQUA_MAN must not be printed after the day-8
        // start, and the name is not shown.
        int before = Printed.Length;
        StartDay(8);
        Assert.False(Shows("Aquarius West"));
        Assert.DoesNotContain("AQUA_MAN", Printed.Substring(before));
    }

    [Fact]
    public void BestDistanceMarkersStandOnTheGroundAtEachSidesBest()
    {
        // Markers stand at +best on the right and -best on the left.
        StartDay(2, "Best Distance Right", 15f, "Best Distance Left", 8f);
        Transform right = GameObject.Find("BestDistanceIndicator Right").transform, left = GameObject.Find("BestDistanceIndicator Left").transform;
        Assert.Equal(15f, right.position.x);
        Assert.Equal(-8f, left.position.x);
        // The right marker sits 0.1 below the surface, and both labels use two decimals: 15 gives
        // "15.00 m".
        Assert.Equal(Ground(15f) - 0.1f, right.position.y, 2);
        Assert.Equal("15.00 m", right.GetComponentInChildren<TextMesh>().text);
        Assert.Equal("8.00 m", left.GetComponentInChildren<TextMesh>().text);
    }

    [Fact]
    public void WithEverythingCollectedNothingStandsOnTheGroundAndTheFinderRests()
    {
        // Every item except the Medium Jar is unlocked.
        object[] allButMedium = { "Large Jar", "Unlocked", "Vitality Jar", "Unlocked", "Taurus", "Unlocked", "Pisces", "Unlocked",
            "Virgo", "Unlocked", "Capricorn", "Unlocked", "Cancer", "Unlocked", "Sagittarius", "Unlocked" };
        // With the Medium Jar unlocked as well, no collectible exists and the finder gives no
        // hint.
        StartDay(2, allButMedium.Append("Medium Jar").Append("Unlocked").ToArray());
        Host.Wait(1);
        Assert.Null(GameObject.FindGameObjectWithTag("Collectible"));
        Click("itemfinder");
        Host.Wait(0.5f);
        Assert.False(ShowsLike("Go "));

        // Without it, the finder points East until the jar is collected.
        StartDay(2, allButMedium);
        Assert.True(Bot.Run(Bot.To(25f), () => X > 18f, 10), Host.Show());
        Click("itemfinder");
        Assert.True(ShowsLike("Go East"));
        // After the jar is collected the hint goes, and a later click shows none for 3 s.
        Assert.True(Bot.Run(Bot.To(25f), () => Jar.IsUnlocked("Medium Jar"), 10), Host.Show());
        Host.Wait(0.1f);
        Assert.False(ShowsLike("Go "));
        Click("itemfinder");
        Host.Wait(3);
        Assert.False(ShowsLike("Go "));
    }
}
