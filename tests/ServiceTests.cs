/*
 * Checks the outside services through the lines they print: achievement reports to the sign-in
 * service, and the ad banner and interstitial. Both tests run dry to reach game over, restart with
 * Game Over Reset and compare Printed across both runs.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServiceTests : Play
{
    [Fact]
    public void AnAchievementIsReportedOnceToTheSignInService()
    {
        StartDay(1, "Gemini", "Unlocked");
        // With Gemini unlocked, TWIN_ANGELS is printed by the first game over, and after a second
        // game over it must still appear only once.
        RunDry();
        TapThrough(() => Shows("Day 1 Failed."), "the game-over window");
        Click("Game Over Reset");
        Loads("GameScene");
        RunDry();
        TapThrough(() => Shows("Day 1 Failed."), "the game-over window");
        Assert.Single(Regex.Matches(Printed, "TWIN_ANGELS unlocked"));
    }

    [Fact]
    public void BannerHidesAndShowsWithThePauseAndTheEndsAndTheInterstitialReloads()
    {
        StartDay(1);
        // While playing the banner is hidden. Pause shows it and Resume hides it again.
        Assert.Contains("[Ads] banner loaded", Printed);
        Assert.EndsWith("[Ads] banner hidden", Printed.Trim());
        Click("Pause");
        Assert.EndsWith("[Ads] banner shown", Printed.Trim());
        Click("Resume");
        Assert.EndsWith("[Ads] banner hidden", Printed.Trim());
        RunDry();
        // Output after the interstitial shows must include its close, a reload and the banner
        // shown again.
        TapThrough(() => Printed.Contains("interstitial shown"), "the interstitial");
        int shown = Printed.LastIndexOf("interstitial shown");
        Assert.Contains("[Ads] interstitial closed", Printed.Substring(shown));
        Assert.Contains("[Ads] interstitial loaded", Printed.Substring(shown));
        Assert.Contains("[Ads] banner shown", Printed.Substring(shown));
        Click("Game Over Reset");
        Loads("GameScene");
        RunDry();
        TapThrough(() => Visible("Game Over Menu"), "the second game-over window");
        // The second game over does not show another interstitial.
        Assert.Single(Regex.Matches(Printed, "interstitial shown"));
        Click("Game Over Menu");
        Loads("MenuScene");
        // Going to the menu ends with the banner hidden.
        Assert.True(Printed.LastIndexOf("banner hidden") > Printed.LastIndexOf("banner shown"));
    }
}
