/*
 * Checks game rules directly, without playing a run: saved best distances, the signed current
 * score, the tally step, jar and power-up unlock keys, the rate-window gate, jar slot placement,
 * the lifebar's zero event, when pause is refused, achievement reporting and easing curves. Each
 * test first calls Start or StartDay from the shared Play base with key/value pairs that seed the
 * values it reads. It then drives the static managers or singletons itself and asserts on what
 * they return.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RulesTests : Play
{
    [Fact]
    public void BestDistanceIsKeptPerSideAndOnlyRaised()
    {
        Start();
        ScoreManager.SaveScore(PlayerDirection.Right, 10f);
        // A lower 5 after 10 on the right leaves 10, so the best is only ever raised. The negative
        // -3 on the left leaves that side at 0.
        ScoreManager.SaveScore(PlayerDirection.Right, 5f);
        ScoreManager.SaveScore(PlayerDirection.Left, -3f);
        Assert.Equal(10f, ScoreManager.HighScoreRight);
        Assert.Equal(0f, ScoreManager.HighScoreLeft);
        ScoreManager.SaveScore(PlayerDirection.Left, 12f);
        // HighScore reports the larger side: 12 on the left beats 10 on the right.
        Assert.Equal(12f, ScoreManager.HighScore);
        // ResetScore clears both sides, so the combined best is back to 0.
        ScoreManager.ResetScore();
        Assert.Equal(0f, ScoreManager.HighScore);
    }

    [Fact]
    public void CurrentScoreTakesTheSignForItsSideAndSavesUnderTheRunsBestSide()
    {
        Start();
        GameManager gm = GameManager.Instance;
        gm.SetCurrentScore(10f);
        Assert.Equal(PlayerDirection.Right, gm.GetScoreDirection());
        // A negative score means the left side: -12.5 is kept as its size, 12.5, with direction
        // Left.
        gm.SetCurrentScore(-12.5f);
        Assert.Equal(12.5f, gm.GetCurrentScore());
        Assert.Equal(PlayerDirection.Left, gm.GetScoreDirection());
        // A later 11 is below the run's best of 12.5, so neither the score nor the direction
        // changes. Each side's best still holds what was set for it: 10 right, 12.5 left.
        gm.SetCurrentScore(11f);
        Assert.Equal(12.5f, gm.GetCurrentScore());
        Assert.Equal(PlayerDirection.Left, gm.GetScoreDirection());
        Assert.Equal(10f, ScoreManager.HighScoreRight);
        Assert.Equal(12.5f, ScoreManager.HighScoreLeft);
    }

    [Fact]
    public void TallyStepsByTheLeadingDigitsPlace()
    {
        // Four current/target pairs fix the stepped value: 1 toward 1234 gives 2, and 30 toward
        // 1234 gives 40. 10 toward 110 lands exactly on 110, and 9 toward 100 gives 10, so no
        // expected value passes its target.
        Assert.Equal(2, LevelCompleteMenu.TickByDigitsPlace(1, 1234));
        Assert.Equal(40, LevelCompleteMenu.TickByDigitsPlace(30, 1234));
        Assert.Equal(110, LevelCompleteMenu.TickByDigitsPlace(10, 110));
        Assert.Equal(10, LevelCompleteMenu.TickByDigitsPlace(9, 100));
    }

    [Fact]
    public void JarNamesMapToSizesAndUnlockUnderTheirOwnKeys()
    {
        Start();
        // A name with no matching size yields Invalid.
        Assert.Equal(eJarSize.Invalid, Jar.NameToSize("Small Jar"));
        Assert.Equal(eJarSize.Vitality, Jar.NameToSize("Vitality Jar"));
        Assert.False(Jar.IsUnlocked(eJarSize.Large));
        // Unlocking by name stores the string Unlocked under the jar's own name as the PlayerPrefs
        // key, which the size-based IsUnlocked then reads.
        Jar.Unlock("Large Jar");
        Assert.Equal("Unlocked", PlayerPrefs.GetString("Large Jar", ""));
        Assert.True(Jar.IsUnlocked(eJarSize.Large));
        // Locking by size shows up in the name-based check, so both overloads agree on one key per
        // jar.
        Jar.Lock(eJarSize.Large);
        Assert.False(Jar.IsUnlocked("Large Jar"));
    }

    [Fact]
    public void OnlyAnUnlockedValueUnlocksAPowerUp()
    {
        // Only the exact string Unlocked counts: Locked, lowercase unlocked and a key that was
        // never set all read as locked.
        Start("Taurus", "Unlocked", "Pisces", "Locked", "Virgo", "unlocked");
        Assert.True(PowerUpManager.IsUnlocked("Taurus"));
        Assert.False(PowerUpManager.IsUnlocked("Pisces"));
        Assert.False(PowerUpManager.IsUnlocked("Virgo"));
        Assert.False(PowerUpManager.IsUnlocked("Cancer"));
    }

    [Fact]
    public void RateWindowNeedsEveryConditionToHold()
    {
        // Both dates are whole days formatted with the default ToString: one ten days back, one
        // two days back.
        string old = DateTime.Now.Date.AddDays(-10).ToString(), recent = DateTime.Now.Date.AddDays(-2).ToString();
        // This baseline meets every rate condition: install and last attempt ten days back, 10
        // uses and a right-side best of 400.
        object[] all = { "Install Date", old, "Rate Attempt Date", old, "Use", 10, "Best Distance Right", 400f };
        // Each spoiler repeats one baseline key with a failing value. The empty spoiler changes
        // nothing and is the one case where the window should open.
        object[][] spoilers = { new object[] { "Rate Game 1.0", "Never" }, new object[] { "Use", 2 }, new object[] { "Install Date", recent },
            new object[] { "Rate Attempt Date", recent }, new object[] { "Best Distance Right", 299f }, new object[0] };
        foreach (object[] spoiler in spoilers)
        {
            // Concat puts the spoiler pair after the baseline, and the test relies on the later
            // value for a repeated key taking effect.
            StartDay(2, all.Concat(spoiler).ToArray());
            RateMeManager.Instance.ShowWindow();
            // The window's active flag must equal whether the spoiler is empty.
            Assert.Equal(spoiler.Length == 0, Field<GameObject>(RateMeManager.Instance, "rateWindow").activeSelf);
        }
    }

    [Fact]
    public void JarsAlternateSidesAndTheFirstLeftOneIsPushedOut()
    {
        StartDay(3);
        // On day 3 the slots alternate sides, starting left and moving 10 units further out per
        // pair. The remaining-jar count matches the nine positions.
        Assert.Equal(new[] { -10f, 10f, -20f, 20f, -30f, 30f, -40f, 40f, -50f }, JarPoolManager.Instance.jars.Select(j => j.horizontalPosition).ToArray());
        Assert.Equal(9, GameManager.Instance.remainingJars);
    }

    [Fact]
    public void LifebarSendsItsZeroEventOnceAndNotAfterARefill()
    {
        StartDay(2);
        int zero = 0;
        // The handler counts how often the event is raised. The finally block removes it, so a
        // failing assert does not leave it attached to the static event.
        Lifebar.LifeBarEvents count = () => zero++;
        Lifebar.PlayerLifeBarIsZero += count;
        try
        {
            // Emptying the bar and refilling it within 0.3 s must cancel the zero event, which is
            // still not raised 2 s later.
            Hero.DeductLife(100f);
            Host.Wait(0.3f);
            Hero.AddLife(50f);
            Host.Wait(2f);
            Assert.Equal(0, zero);
            // A second emptying with no refill raises the event exactly once within 5 s.
            Hero.DeductLife(100f);
            Host.Wait(5f);
            Assert.Equal(1, zero);
        }
        finally { Lifebar.PlayerLifeBarIsZero -= count; }
    }

    [Fact]
    public void NoPauseAfterGameOverOrLevelComplete()
    {
        StartDay(2);
        // With gameOver set, neither the Pause button nor sending the app to the background pauses
        // the game.
        GameManager.Instance.gameOver = true;
        Click("Pause");
        Host.Background();
        Assert.False(PauseMenu.Instance.paused);
        GameManager.Instance.gameOver = false;
        GameManager.Instance.levelComplete = true;
        Click("Pause");
        Assert.False(PauseMenu.Instance.paused);
        // Only once both flags are cleared does Pause take effect.
        GameManager.Instance.levelComplete = false;
        Click("Pause");
        Assert.True(PauseMenu.Instance.paused);
    }

    [Fact]
    public void ACompleteAchievementIsNotReportedAgainAndSignInBringsBackCompleteOnes()
    {
        Start();
        GameCenterSingleton center = GameCenterSingleton.Instance;
        // A partial 50 leaves the achievement incomplete.
        center.ReportAchievementProgress("ARCHERER", 50f);
        Assert.False(center.IsAchievementComplete("ARCHERER"));
        // Two reports of 100 print the unlock line once, so a complete achievement is not reported
        // again.
        center.ReportAchievementProgress("ARCHERER", 100f);
        center.ReportAchievementProgress("ARCHERER", 100f);
        Assert.Single(Regex.Matches(Printed, "ARCHERER unlocked"));
        // Calling Initialize again must bring the complete state back.
        center.Initialize();
        Assert.True(center.IsAchievementComplete("ARCHERER"));
    }

    [Fact]
    public void EasingsRunFromTheStartToTheEndValue()
    {
        // Each easing takes time, start, change and duration. With start 2, change 3 and duration
        // 0.5, each must give 2 at time 0 and 5 at time 0.5, to two decimals.
        Func<float, float, float, float, float>[] all = { Easing.Linear, Easing.QuadEaseIn, Easing.QuadEaseOut, Easing.QuadEaseInOut,
            Easing.ExpoEaseIn, Easing.ExpoEaseOut, Easing.ExpoEaseInOut };
        foreach (var ease in all)
        {
            Assert.Equal(2f, ease(0f, 2f, 3f, 0.5f), 2);
            Assert.Equal(5f, ease(0.5f, 2f, 3f, 0.5f), 2);
        }
        // At the midpoint 0.25, the in-out curve gives start plus half the change: 2 + 1.5 = 3.5.
        Assert.Equal(3.5f, Easing.QuadEaseInOut(0.25f, 2f, 3f, 0.5f), 3);
        // From 0 to 1, ease-in is below the linear 0.5 at the midpoint and ease-out is above it.
        Assert.True(Easing.QuadEaseIn(0.25f, 0f, 1f, 0.5f) < 0.5f && Easing.QuadEaseOut(0.25f, 0f, 1f, 0.5f) > 0.5f);
    }
}
