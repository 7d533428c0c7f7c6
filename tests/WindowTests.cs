/*
 * Tests the in-game windows: pause, level complete, game over, queued rewards and the rate prompt.
 * Each window is reached by real play with the bot or by running dry. Rateable returns saved
 * values that meet every rate condition, with both dates ten days back.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class WindowTests : Play
{
    [Fact]
    public void PauseStopsTimeAndItsButtonsResumeGoToTheMenuOrReset()
    {
        StartDay(2);
        Click("Pause");
        // Pause sets timeScale to 0, and the player's x does not change over 1 s.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Visible("Resume") && Visible("Menu") && Visible("Reset") && !Visible("Pause"));
        float x = X;
        Host.Wait(1);
        Assert.Equal(x, X);
        Click("Resume");
        Assert.Equal(1f, Time.timeScale);
        Host.Wait(0.5f);
        // Backgrounding while playing pauses the game, and coming back keeps it paused.
        Host.Background();
        Assert.True(PauseMenu.Instance.paused);
        Host.Foreground();
        Assert.True(PauseMenu.Instance.paused);
        Click("Reset");
        Loads("GameScene");
        // The reloaded scene starts unpaused.
        Assert.False(PauseMenu.Instance.paused);
        Host.Wait(0.5f);
        Click("Pause");
        Click("Menu");
        Loads("MenuScene");
    }

    [Fact]
    public void AllJarsHomeEndTheDayWithTheTallyThenNextOrMenu()
    {
        StartDay(1);
        // Collecting every jar ends day 1 and saves day 2.
        Assert.True(Bot.Run(Bot.Jars, () => ShowsLike("Day 1 Completed."), 90), Host.Show());
        Assert.Equal(2, ScoreManager.Day);
        Assert.True(GameManager.Instance.levelComplete);
        // The bonus tally must move off "+ 0.00".
        Must(() => Host.Texts().Any(t => t.StartsWith("+ ") && t != "+ 0.00"), 5, "the bonus tally");
        Click("Level Complete Next");
        Loads("GameScene");
        Assert.Equal(2, GameManager.Instance.dayCount);
        Assert.True(ShowsLike("Day 2"));
    }

    [Fact]
    public void DryPlayerFallsReportsTheDistanceAndShowsTheFailedDay()
    {
        StartDay(1, "Cancer", "Unlocked");
        RunDry();
        Assert.True(GameObject.Find("ThrowJar").activeSelf);
        Assert.True(GameObject.Find("Die").activeSelf);
        // Using Cancer after running dry still leads to the failed day, with life above 0. The
        // saved best equals the run's score.
        Click("Cancer");
        TapThrough(() => Shows("Day 1 Failed."), "the game-over window");
        Assert.Contains("score", Printed);
        Assert.True(Hero.GetCurrentLife() > 0f);
        Assert.Equal(GameManager.Instance.GetCurrentScore(), ScoreManager.HighScore);
        Must(() => Host.Texts().Any(t => (t.StartsWith("East ") || t.StartsWith("West ")) && t != "East 0.00 m"), 5, "the tally");
        Click("Game Over Reset");
        Loads("GameScene");
        RunDry();
        TapThrough(() => Visible("Game Over Menu"), "the game-over window");
        Click("Game Over Menu");
        Loads("MenuScene");
    }

    [Fact]
    public void QueuedRewardsShowInTurnEachWaitingForATap()
    {
        StartDay(1);
        float[] wanted = { 25f, 50f };
        // Targets only whichever of 25 and 50 the current collectible stands at, so the bot takes
        // both items in turn until the Vitality Jar is unlocked.
        Assert.True(Bot.Run(() => wanted.Where(w => Collectible.Instance.activeObject != null && Collectible.Instance.activeObject.x == w).ToArray(),
            () => Jar.IsUnlocked("Vitality Jar"), 40), Host.Show());
        RunDry();
        // The first reward stays up for 3 s until a tap. The second then shows, and taps lead on
        // to the failed-day window.
        Must(() => Shows("Medium Jar Unlocked!"), 5, "the first reward");
        Host.Wait(3);
        Assert.True(Shows("Medium Jar Unlocked!"));
        Host.Tap();
        Must(() => Shows("Vitality Jar Unlocked!"), 2, "the second reward");
        Must(() => { Host.Tap(); return Shows("Day 1 Failed."); }, 5, "the game-over window after the rewards");
    }

    static object[] Rateable()
    {
        string long_ago = DateTime.Now.Date.AddDays(-10).ToString();
        return new object[] { "Install Date", long_ago, "Rate Attempt Date", long_ago, "Use", 10, "Best Distance Right", 400f };
    }

    [Fact]
    public void RatePromptShowsOnlyWhenItsConditionsHoldAndRewardsAReturnAfterThirtySeconds()
    {
        StartDay(2);
        RunDry();
        TapThrough(() => Shows("Day 2 Failed."), "the game-over window");
        // Without the rate conditions, no Rate button shows.
        Assert.DoesNotContain("Rate", Host.VisibleButtons().Select(b => b.buttonName));

        StartDay(2, Rateable());
        Assert.True(Bot.Run(Bot.To(25f), () => Jar.IsUnlocked("Medium Jar"), 30), Host.Show());
        Assert.True(Bot.Run(Bot.To(-1000f), () => GameManager.Instance.gameOver, 60), Host.Show());
        Must(() => Visible("Rate"), 5, "the rate window");
        Click("Rate");
        // Rate opens a URL. Coming back straight away gives no reward, so the window stays and
        // Gemini stays locked.
        Assert.Contains("open URL", Printed);
        Host.Background();
        Host.Foreground();
        Assert.True(Visible("Rate") && !PowerUpManager.IsUnlocked("Gemini"));
        // Rate, then Later without leaving: the queued reward plays once, before the game-over window.
        Click("Rate");
        Click("Later");
        TapThrough(() => Shows("Day 2 Failed."), "the game-over window");
        // After more than 30 s in the background, coming back unlocks Gemini and stores Done.
        Host.Background();
        Thread.Sleep(30500);
        Host.Foreground();
        Must(() => Shows("Gemini Unlocked!"), 2, "the reward");
        Assert.True(PowerUpManager.IsUnlocked("Gemini"));
        Assert.Equal("Done", RateMeManager.GetRateGame());
    }

    [Fact]
    public void LaterAndNeverAreKept()
    {
        StartDay(2, Rateable());
        RunDry();
        Must(() => Visible("Never"), 5, "the rate window");
        Click("Never");
        // Never is saved as soon as it is clicked.
        Assert.Equal("Never", RateMeManager.GetRateGame());
        Must(() => Shows("Day 2 Failed."), 5, "the game-over window after Never");
        Assert.False(Visible("Never"));

        StartDay(2, Rateable());
        RunDry();
        Must(() => Visible("Later"), 5, "the rate window");
        Click("Later");
        // Later sets the days since the last attempt back to 0.
        Assert.Equal(0, RateMeManager.GetDaysAfterLastRateAttempt());
        Must(() => Shows("Day 2 Failed."), 5, "the game-over window");
        Assert.False(Visible("Later"));
    }
}
