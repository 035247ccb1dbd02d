using System.Reflection;
using Assets.Sources.Scripts;
using Assets.Sources.Scripts.Controll;
using Example;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// A fresh start of the game, as a new process: no saved preferences unless given, an empty
/// leaderboard but for the players given as the host's `player` command takes them.
/// </summary>
public static class TestGame
{
    public static MainController Start(string savedRecord = null, params string[] players)
    {
        PlayerPrefs.DeleteAll();
        if (savedRecord != null)
        {
            PlayerPrefs.SetString("KeyRecord", savedRecord);
        }
        MusicControll.State = null;
        FxControll.State = null;
        foreach (string name in new[] { "IndexScoresUp", "IndexScoresDown" })
        {
            typeof(LeadersBoardController).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0UL);
        }
        PlayGamesPlatform.Reset();
        foreach (string player in players)
        {
            Host.Run("player " + player);
        }
        Host.Start(1080, 1920);
        return Scenes.Game;
    }
}
