using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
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
    /// <summary>
    /// The ad settings that the local server answers to any request.
    /// </summary>
    public static string AdJson = "{}";

    /// <summary>
    /// The requests answered so far.
    /// </summary>
    public static int Served;

    /// <summary>
    /// Every HTTP request of the game goes through http_proxy to a server on this machine.
    /// </summary>
    static TestGame()
    {
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        new Thread(() =>
        {
            while (true)
            {
                using (TcpClient client = server.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var request = new StringBuilder();
                    var buffer = new byte[4096];
                    while (!request.ToString().Contains("\r\n\r\n"))
                    {
                        request.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                    }
                    byte[] body = Encoding.UTF8.GetBytes(AdJson);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                    Interlocked.Increment(ref Served);
                }
            }
        }) { IsBackground = true }.Start();
    }

    public static MainController Start(string savedRecord = null, params string[] players)
    {
        PlayerPrefs.DeleteAll();
        if (savedRecord != null)
        {
            PlayerPrefs.SetString("KeyRecord", savedRecord);
        }
        MusicControll.State = null;
        FxControll.State = null;
        PlayGamesPlatform.Reset();
        foreach (string player in players)
        {
            Host.Run("player " + player);
        }
        return Restart();
    }

    /// <summary>
    /// A new process on the same phone: the preferences and the leaderboard stay.
    /// </summary>
    public static MainController Restart()
    {
        foreach (string name in new[] { "IndexScoresUp", "IndexScoresDown" })
        {
            typeof(LeadersBoardController).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0UL);
        }
        Host.Start(1080, 1920);
        return Scenes.Game;
    }
}
