/*
 * Runs the example program as its own process under faketime, so it sees a fixed date, and feeds
 * it text commands on standard input. PlayOnTheSpecialDay passes the prefs file path as the
 * argument and closes input after the commands. It reads standard output and then standard error,
 * and waits at most 60 s for the exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class SpecialDayTests
{
    /// <summary>Runs the example on 27 August under faketime and returns what it printed.</summary>
    static string PlayOnTheSpecialDay(string prefs, params string[] commands)
    {
        var start = new ProcessStartInfo("faketime", "\"2027-08-27 10:00:00\" dotnet \"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" \"" + prefs + "\"")
        { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        using (Process p = Process.Start(start))
        {
            // Commands are sent one per line, and closing input ends the list.
            p.StandardInput.Write(string.Join("\n", commands) + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            return output;
        }
    }

    [Fact]
    public void SpecialMenuStartsAFlatDayOfTheAquariusWithAWalkIn()
    {
        // A new empty temp file serves as the prefs and is deleted after the run.
        string prefs = Path.GetTempFileName();
        string output = PlayOnTheSpecialDay(prefs, "click DOTA No", "click DOTA Yes", "wait 3", "screen", "wait 3", "screen", "wait 4", "screen");
        File.Delete(prefs);
        // Five parts means "scene " appears four times in the output, and the text before the
        // first one is dropped.
        string[] screens = output.Split(new[] { "scene " }, StringSplitOptions.None);
        Assert.True(screens.Length == 5, output);
        // The first screen is the DOTA menu with both its buttons.
        Assert.Contains("texts: Day of the Aquarius", screens[1]);
        Assert.Contains("buttons: DOTA Yes, DOTA No", screens[1]);
        Assert.Contains("GameScene", screens[2]);
        Assert.Contains("Day of the Aquarius", screens[2]);
        // The player stays at x 0 in the first two game screens and has left it by the last.
        Assert.Contains("player: x 0.00", screens[2]);
        Assert.Contains("player: x 0.00", screens[3]);
        Assert.DoesNotContain("player: x 0.00", screens[4]);
        Assert.DoesNotContain("Exception", output);
    }
}
