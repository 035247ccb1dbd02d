/*
 * Checks that the leaderboard scores loaded at start become names on the tree and record markers,
 * and that a round's final score is reported to the board. The record must survive wiped
 * preferences, and achievements must be reported at 200 and 400. TestGame.Start takes the saved
 * record first, then scores written as name, value and an optional "friend" marker.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Sources.Scripts.Controll;
using Example;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class LeaderboardTests
{
    [Fact]
    public void BoardNamesGoOnTheTreeAndRecordsGoOnTheBoard()
    {
        MainController game = TestGame.Start("60", "Ann 30 friend", "Bob 45", "Cid 48", "Dan 70", "Eve 75");
        Engine.Run(0.6f);
        // Global scores keep one entry per ten-point band, and the highest one stays. Bob's 45
        // gives way to Cid's 48 and Dan's 70 to Eve's 75. The local player is shown with a colour
        // tag.
        Assert.Equal(new[] { "30 Ann", "48 Cid", "60 [FFA07A]Me[-]", "75 Eve" }, game.Leaders.AllUsers.Select(u => u.Key + " " + u.Value));

        Host.Swipe(4.5f, 48);
        var record = Engine.Objects.Single(o => o.name == "Record(Clone)" && o.activeSelf).GetComponent<Assets.Sources.Scripts.RecordInfo>();
        Assert.Equal("Ann", record.LeftLabel.text);

        // Standard output is redirected only while the rating command runs and restored before the
        // assertion, so later tests write to the real console.
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        Host.Run("call Game Rating");
        Console.SetOut(console);
        Assert.Contains("1. Eve 75", printed.ToString());

        Host.Swipe(6, 48);
        Engine.Run(2);
        int score = int.Parse(game.FinalScore.text);
        Assert.True(score > 60);
        IScore[] board = null;
        PlayGamesPlatform.Instance.LoadScores(string.Empty, scores => board = scores);
        Assert.Equal(score, board.Single(s => s.userID == PlayGamesPlatform.Instance.localUser.id).value);

        // After the preferences are wiped, the restarted game must get the record back from the
        // board score.
        PlayerPrefs.DeleteAll();
        Host.Start(1080, 1920);
        Engine.Run(0.6f);
        Assert.Equal(score.ToString(), PlayerPrefs.GetString("KeyRecord", string.Empty));
    }

    [Fact]
    public void ScoresOfExactlyTwoAndFourHundredReportTheirAchievements()
    {
        TestGame.Start();
        Host.Swipe(22, 110);
        // One long fast climb passes both thresholds, and each achievement is reported once, in
        // score order.
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_200", "YOUR_ACHIEVEMENT_ID_400" }, PlayGamesPlatform.Instance.Achievements);
    }

    [Fact]
    public void GlobalScoresAreThinnedToOnePerTenPoints()
    {
        MainController game = TestGame.Start(null, "A 5", "B 95", "C 100", "D 112", "E 118");
        Engine.Run(0.6f);
        // Of 112 and 118, which share a band, only 118 is kept. Only 100 and 118 are expected to
        // remain.
        Assert.Equal(new[] { 100, 118 }, game.Leaders.AllUsers.Keys);
    }

    [Fact]
    public void FriendsAndGlobalScoresAreReadBeyondTheFirstPage()
    {
        // 130 friends at 20-point steps are more than one page, so all of them arriving shows the
        // reading goes on to further pages.
        string[] friends = Enumerable.Range(1, 130).Select(i => "F" + i + " " + (20 * i) + " friend").ToArray();
        MainController game = TestGame.Start(null, friends);
        Engine.Run(0.6f);
        Assert.Equal(130, game.Leaders.FriendUsers.Count);
        Assert.Contains(20, game.Leaders.AllUsers.Keys);

        string[] others = Enumerable.Range(1, 200).Select(i => "P" + i + " " + (20 * i)).ToArray();
        game = TestGame.Start(null, others);
        Engine.Run(0.6f);
        Assert.Equal(Enumerable.Range(1, 200).Select(i => 20 * i), game.Leaders.AllUsers.Keys);

        TestGame.Start(null, others.Take(150).ToArray());
        PlayGamesPlatform.Instance.ReportScore(220, string.Empty, success => { });
        // Once the local player reports 220 and the game restarts, the board read back must hold
        // exactly 20 to 1980 in steps of 20.
        game = TestGame.Restart();
        Engine.Run(0.6f);
        Assert.Equal(Enumerable.Range(1, 99).Select(i => 20 * i), game.Leaders.AllUsers.Keys);
    }
}
