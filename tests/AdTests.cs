/*
 * Runs the whole game with served ad settings, then checks from the console output which
 * interstitial networks are requested and shown as the final window is closed. Json builds the
 * settings text with a network order and units keyed by device. CloseFinalWindowThreeTimes
 * captures the console, waits for the settings to be served, runs the frames and closes the window
 * three times. Each test then searches the captured text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Sources.Scripts.Controll;
using Example;
using UnityEngine;
using Xunit;

public class AdTests
{
    private static string Json(string networks, string admobKey, string admobUnit)
    {
        // admobKey and admobUnit fill admob's second entry, so a test can leave out the phone key
        // or give an empty unit; the tablet entry is always present.
        return "{\"network_phone\": [" + networks + "], \"banners\": {\"iad\": {\"phone\": \"iad-unit\"}, "
            + "\"admob\": {\"tablet\": \"admob-tablet\", \"" + admobKey + "\": \"" + admobUnit + "\"}, \"mopub_mediation\": {\"phone\": \"mopub-unit\"}, "
            + "\"mopub_mediation_millennial\": {\"phone\": \"millennial-unit\"}}}";
    }

    /// <summary>
    /// Starts the game with these ad settings served, waits for them to load and for the ads'
    /// start delay, then closes the final window three times; returns what was printed.
    /// </summary>
    private static string CloseFinalWindowThreeTimes(string json)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            TestGame.AdJson = json;
            // The loop below waits until TestGame.Served moves off this value, giving up after
            // five seconds, then allows 200 ms more before the frames run.
            int served = TestGame.Served;
            MainController game = TestGame.Start();
            Stopwatch clock = Stopwatch.StartNew();
            while (TestGame.Served == served && clock.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(2);
            }
            Thread.Sleep(200);
            Engine.Run(3);
            for (int i = 1; i <= 3; i++)
            {
                // Checked before every close, so no interstitial may have appeared before the
                // third close is made.
                Assert.DoesNotContain("interstitial shown", printed.ToString());
                game.FinalWindow.FinalWindowContainer.Show();
                Host.Run("call FinalWindow Hide");
            }
            Engine.Run(0.1f);
            Assert.Empty(Engine.Errors);
            return printed.ToString();
        }
        finally
        {
            // Restores the console even when an assertion fails, so later tests print normally.
            Console.SetOut(console);
        }
    }

    [Fact]
    public void EveryThirdCloseShowsTheLoadedNetworkThenOnceClosedTheFirstIsRequestedAgain()
    {
        string printed = CloseFinalWindowThreeTimes(Json("\"iad\", \"admob\", \"mopub_mediation\"", "phone", "admob-unit"));
        Assert.DoesNotContain("iad-unit", printed);
        Assert.Contains("admob interstitial shown: admob-unit", printed);
        // Searches only the text after the first show, so the fresh admob request must come after
        // the ad was displayed.
        Assert.Contains("admob interstitial requested: admob-unit", printed.Substring(printed.IndexOf("admob interstitial shown")));
        Assert.DoesNotContain("mopub interstitial requested", printed);
    }

    [Fact]
    public void NetworkThatFailsToLoadHandsOnToTheNext()
    {
        // An empty admob unit leaves admob with nothing shown, and the expected ad is the mopub
        // one with the millennial unit, the next network in the list.
        string printed = CloseFinalWindowThreeTimes(Json("\"admob\", \"mopub_mediation_millennial\"", "phone", string.Empty));
        Assert.DoesNotContain("admob interstitial shown", printed);
        Assert.Contains("mopub interstitial shown: millennial-unit", printed);
    }

    [Fact]
    public void SettingsWithoutAPhoneKeyShowNoAd()
    {
        // The admob units are keyed tablet and tablet2 with no phone key, so not even a request
        // may be printed.
        string printed = CloseFinalWindowThreeTimes(Json("\"admob\"", "tablet2", "admob-unit"));
        Assert.DoesNotContain("interstitial", printed);
    }
}
