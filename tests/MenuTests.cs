/*
 * Drives the main menu end to end through the Play helpers. Each test seeds the prefs file with
 * key and value pairs, boots to the menu, clicks buttons by name and lets frames pass. It then
 * checks what is on screen, what PlayerPrefs holds, and what RateMeManager, ScoreManager,
 * PowerUpManager and the achievement singleton report. Calling Host.Boot again on the same prefs
 * path acts as a relaunch, so several tests check that a value survives it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void MenuShowsTheDayTheBestDistanceAndOnlyUnlockedPowerUps()
    {
        // Start stores 3 as an int, 12.5f and 7f as floats and "Unlocked" as a string. Only Taurus
        // is marked Unlocked, so the menu must show it and leave out Pisces and Gemini.
        Start("Days Survived", 3, "Best Distance Left", 12.5f, "Best Distance Right", 7f, "Taurus", "Unlocked");
        // Alpha 0 means the white fade overlay is fully clear once the menu is up.
        Assert.Equal(0f, GameObject.Find("WhiteScreen").GetComponent<SpriteRenderer>().color.a);
        Assert.True(Shows("Day 3"));
        Assert.True(Shows("12.50 m"));
        Assert.NotNull(GameObject.Find("Taurus"));
        Assert.Null(GameObject.Find("Pisces"));
        Assert.Null(GameObject.Find("Gemini"));
    }

    [Fact]
    public void StartGoesThroughTheLoadingScreenIntoTheGameAndCountsANewDayOfUse()
    {
        // Dates are compared as strings, so this must use the same Date.ToString form that the
        // stored dates use.
        string today = DateTime.Now.Date.ToString();
        Start("Days Survived", 2);
        Assert.Equal(today, RateMeManager.GetInstallDate());
        Assert.Equal(today, PlayerPrefs.GetString("Rate Attempt Date", ""));
        Click("Start");
        Must(() => Application.loadedLevelName == "LoadingScene", 2, "the loading screen");
        Assert.Equal(today, PlayerPrefs.GetString("Last Day Played", ""));
        Assert.Equal(2, RateMeManager.GetUsageCount());

        // Setting the last day played to yesterday makes the next boot count a new day of use,
        // raising the count from 2 to 3, and the Start press later raises it to 4.
        RateMeManager.SetLastDayPlayed(DateTime.Now.Date.AddDays(-1).ToString());
        Host.Boot(prefs);
        Assert.Equal(3, RateMeManager.GetUsageCount());
        // Both flags are set here so that the assertion after loading can show that entering the
        // game clears them.
        GameManager.Instance.gameOver = GameManager.Instance.levelComplete = true;
        Click("Start");
        Must(() => Application.loadedLevelName == "LoadingScene", 2, "the loading screen");
        Must(() => Host.Texts().Any(t => t.Contains("jar")), 0.5f, "a hint");
        // Field reads the non-public loadJar through reflection. Its "_Fill" float then has two
        // seconds to climb past 0.5.
        Material jar = Field<Material>(UnityEngine.Object.FindObjectOfType<LoadingScreenManager>(), "loadJar");
        Must(() => jar.GetFloat("_Fill") > 0.5f, 2, "the jar filling");
        Must(() => Application.loadedLevelName == "GameScene", 3, "the game");
        Assert.False(GameManager.Instance.gameOver || GameManager.Instance.levelComplete);
        Assert.Equal(4, RateMeManager.GetUsageCount());
        Assert.Equal(today, RateMeManager.GetLastDayPlayed());
    }

    [Fact]
    public void OptionsAndCreditsPanelsSlideInAndOut()
    {
        Start();
        Click("Options");
        // The one-second wait lets the panel finish sliding before Visible asks which buttons can
        // be seen.
        Host.Wait(1);
        Assert.True(Visible("SFX") && Visible("Credits") && !Visible("Start") && !Visible("Achievements"));
        Click("Credits");
        Host.Wait(1);
        Assert.True(Visible("Hide Credits") && !Visible("SFX"));
        Click("Hide Credits");
        Host.Wait(1);
        Assert.True(Visible("SFX"));
        Click("Options");
        Host.Wait(1);
        Assert.True(Visible("Start") && !Visible("SFX"));
    }

    [Fact]
    public void SoundButtonsSwitchTheSettingTheirSpriteAndWhatPlaysAndKeepIt()
    {
        Start();
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        // With no BGM pref saved, the music plays as soon as the menu boots.
        Assert.True(music.isPlaying);
        Click("Options");
        Host.Wait(1);
        Click("SFX");
        Click("BGM");
        Assert.Equal("OFF", PlayerPrefs.GetString("SFX", ""));
        Assert.Equal("OFF", PlayerPrefs.GetString("BGM", ""));
        Assert.Equal("sfxOff", GUIButton.FindButton("SFX").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0f, music.volume);
        // Waits before checking that none of the SFXManager sources is still playing after sound
        // was switched off.
        Host.Wait(1.5f);
        Assert.DoesNotContain(SFXManager.Instance.sources, s => s.isPlaying);
        // Rebooting on the same prefs path must keep the music silent and the BGM button on its
        // off sprite.
        Host.Boot(prefs);
        music = GameObject.Find("Music").GetComponent<AudioSource>();
        Assert.False(music.isPlaying);
        Assert.Equal("bgmOff", GUIButton.FindButton("BGM").GetComponent<SpriteRenderer>().sprite.name);
        Click("Options");
        Host.Wait(1);
        Click("Reset");
        Host.Wait(1);
        Click("Yes");
        Host.Wait(1);
        // The reset wiped the setting back to on, so this press turns the stopped music off.
        Click("BGM");
        Assert.Equal("OFF", PlayerPrefs.GetString("BGM", ""));
        Assert.False(music.isPlaying && music.volume > 0f);
        // A second press turns the music back on, so it must now be playing at a volume above
        // zero.
        Click("BGM");
        Assert.True(music.isPlaying && music.volume > 0f);
    }

    [Fact]
    public void ResetAsksFirstThenWipesProgressButKeepsTheRatingAndResetsAchievements()
    {
        // The install date is nine days back and the usage count is 7, so the test can tell
        // whether Reset keeps or wipes them.
        string installed = DateTime.Now.Date.AddDays(-9).ToString();
        Start("Days Survived", 4, "Best Distance Right", 50f, "Rate Game 1.0", "Done", "Install Date", installed, "Use", 7, "Taurus", "Unlocked");
        GameCenterSingleton.Instance.ReportAchievementProgress("WORLD_IS_BIG", 100f);
        Click("Options");
        Host.Wait(1);
        Click("Reset");
        Host.Wait(1);
        // Pressing No must leave the options panel open and the progress, Day 4, untouched.
        Click("No");
        Host.Wait(1);
        Assert.True(Visible("SFX"));
        Assert.Equal(4, ScoreManager.Day);
        Click("Reset");
        Host.Wait(1);
        Click("Yes");
        Host.Wait(1);
        Assert.Equal(0, ScoreManager.Day);
        Assert.Equal(0f, ScoreManager.HighScore);
        Assert.False(PowerUpManager.IsUnlocked("Taurus"));
        Assert.True(PowerUpManager.IsUnlocked("Gemini"));
        Assert.Equal("Done", RateMeManager.GetRateGame());
        Assert.Equal(installed, RateMeManager.GetInstallDate());
        // The check uses >= because the usage count may have grown from 7 during the test; Reset
        // must only never lower it.
        Assert.True(RateMeManager.GetUsageCount() >= 7);
        Assert.False(GameCenterSingleton.Instance.IsAchievementComplete("WORLD_IS_BIG"));
        // Pressing Options again closes the panel, bringing back the menu texts that show the
        // wiped day and distance.
        Click("Options");
        Host.Wait(1);
        Assert.True(Shows("Day 0") && Shows("0.00 m"));
    }

    [Fact]
    public void LeaderboardsAndAchievementsOpenTheServiceViews()
    {
        Start();
        Click("Leaderboards");
        Click("Achievements");
        // Printed holds everything written to Console since the test began. Opening each view must
        // have written its line there.
        Assert.Contains("leaderboards view opened", Printed);
        Assert.Contains("achievements view opened", Printed);
    }

    [Fact]
    public void BestDistancesAndTheDayAreKeptBetweenRuns()
    {
        StartDay(1);
        // The bot heads for full jars, and for the house once none remain, for up to 90 seconds
        // until a "Day 1 Completed." text shows. Host.Show supplies the failure message.
        Assert.True(Bot.Run(Bot.Jars, () => ShowsLike("Day 1 Completed."), 90), Host.Show());
        float best = ScoreManager.HighScore;
        Assert.True(best > 0);
        // UseFile(null) empties the prefs held in memory. After that, the reboot can only show Day
        // 2 and the best distance if they were saved to the prefs file.
        PlayerPrefs.UseFile(null);
        Host.Boot(prefs);
        Assert.True(Shows("Day 2"));
        // The best distance is formatted with two decimals, so a best of 12.5 would appear as
        // "12.50 m".
        Assert.True(Shows(best.ToString("0.00") + " m"));
    }
}
