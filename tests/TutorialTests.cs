/*
 * Plays day 0, the tutorial, through its task prompts in order and checks how it ends. It also
 * checks that Skip starts day 1. The bot runs right to reach the x marks for the first prompts,
 * then collects jars until each later prompt shows, adding x 150 as a target at the end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : Play
{
    [Fact]
    public void EightTasksInOrderThenTheHouseEndsTheTutorial()
    {
        StartDay(0);
        Assert.True(Shows("TAP TO JUMP"));
        // A single target of 1000 keeps the player running right until x passes 14.
        Bot.Run(() => new[] { 1000f }, () => X > 14f, 10);
        Must(() => Shows("TAP AND HOLD"), 2, "the hold task");
        Bot.Run(() => new[] { 1000f }, () => X > 31f, 10);
        Must(() => Shows("COLLECT WATER"), 2, "the water task");
        Must(() => ShowsLike("COLLIDE"), 10, "the bounce task");
        Must(() => Shows("FOLLOW THE ARROW"), 40, "the arrows task");
        Assert.True(Bot.Run(Bot.Jars, () => Shows("RUN AND FIND MORE JARS"), 60), Host.Show());
        Assert.True(Bot.Run(Bot.Jars, () => Shows("COLLECT REMAINING JARS"), 60), Host.Show());
        Assert.True(Bot.Run(Bot.Jars, () => Shows("GO HOME"), 60), Host.Show());
        Assert.True(Bot.Run(() => Bot.Jars().Append(150f).ToArray(), () => Shows("Telescopium Unlocked!"), 60), Host.Show());
        Host.Tap();
        Must(() => Shows("Tutorial Completed."), 5, "the tutorial's end");
        // Finishing the tutorial saves day 1.
        Assert.Equal(1, ScoreManager.Day);
        // A player who clears the house runs dry before x 250, where the next stretch is built: put it there.
        Hero.transform.position = new Vector3(255f, 10f, 0);
        // Waits for a second collider and the generator's creatingHillsDone flag before Next is
        // clicked.
        Must(() => Object.FindObjectsOfType<EdgeCollider2D>().Length > 1 && Field<bool>(Object.FindObjectOfType<HillsGenerator>(), "creatingHillsDone"), 10, "the next stretch");
        Click("Level Complete Next");
        Loads("GameScene");
    }

    [Fact]
    public void SkipSavesDayOneAndGoesToTheGame()
    {
        StartDay(0);
        Click("Skip");
        Loads("GameScene");
        // Skip saves day 1 as well, and the day banner names it.
        Assert.Equal(1, ScoreManager.Day);
        Assert.True(ShowsLike("Day 1"));
    }
}
