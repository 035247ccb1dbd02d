// Stand-in for Google Play Games (sign-in, leaderboard, achievements): one leaderboard kept in
// memory for the process, as the service keeps it across the game's starts; the local player
// signs in at once. Other players come only from AddPlayer (the host's `player` command or a
// test). Callbacks answer at once.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2,
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2,
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    /// <summary>
    /// Where the next or previous page of a collection starts.
    /// </summary>
    public class ScorePageToken
    {
        internal LeaderboardCollection Collection;
        internal int Index;
        internal bool Forward;
    }

    public class LeaderboardScoreData
    {
        public bool Valid { get; internal set; }

        public IScore[] Scores { get; internal set; }

        public ScorePageToken NextPageToken { get; internal set; }

        public ScorePageToken PrevPageToken { get; internal set; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private const string LocalId = "local";

        private class Player : IUserProfile, IScore, ILocalUser
        {
            public string userName { get; set; }

            public string id { get; set; }

            public bool Friend;

            public long? Best;

            public string userID
            {
                get { return this.id; }
            }

            public long value
            {
                get { return this.Best ?? 0; }
            }

            public bool SignedIn;

            public void Authenticate(Action<bool> callback)
            {
                this.SignedIn = true;
                callback(true);
            }
        }

        private static readonly List<Player> Players = new List<Player>();
        private static readonly Player Local = new Player { id = LocalId, userName = "Me", Friend = true };

        public static PlayGamesPlatform Instance { get; private set; }

        /// <summary>
        /// The achievements reported, in order.
        /// </summary>
        public readonly List<string> Achievements = new List<string>();

        public ILocalUser localUser
        {
            get { return Local; }
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
            {
                Instance = new PlayGamesPlatform();
            }
            return Instance;
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        /// <summary>
        /// Puts another player's score on the board (the host's part).
        /// </summary>
        public static void AddPlayer(string name, long score, bool friend)
        {
            Players.Add(new Player { id = "player" + Players.Count, userName = name, Best = score, Friend = friend });
        }

        /// <summary>
        /// Empties the board (a test's part).
        /// </summary>
        public static void Reset()
        {
            Players.Clear();
            Local.Best = null;
            Restart();
        }

        /// <summary>
        /// A new start of the game: signed out, the board kept.
        /// </summary>
        internal static void Restart()
        {
            Local.SignedIn = false;
            Instance = null;
        }

        private IEnumerable<Player> Board(LeaderboardCollection collection)
        {
            return Players.Concat(new[] { Local })
                .Where(p => p.Best != null && (collection == LeaderboardCollection.Public || p.Friend))
                .OrderByDescending(p => p.Best.Value);
        }

        public void LoadScores(string leaderboardId, Action<IScore[]> callback)
        {
            callback(Local.SignedIn ? this.Board(LeaderboardCollection.Public).ToArray() : new IScore[0]);
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            int index = 0;
            if (start == LeaderboardStart.PlayerCentered)
            {
                index = Math.Max(0, this.Board(collection).ToList().IndexOf(Local) - rowCount / 2);
            }
            callback(this.Page(collection, index, rowCount));
        }

        public void LoadMoreScores(ScorePageToken token, int rowCount, Action<LeaderboardScoreData> callback)
        {
            if (token == null)
            {
                callback(new LeaderboardScoreData { Scores = new IScore[0] });
                return;
            }
            int index = token.Forward ? token.Index : Math.Max(0, token.Index - rowCount);
            int count = token.Forward ? rowCount : token.Index - index;
            callback(this.Page(token.Collection, index, count));
        }

        private LeaderboardScoreData Page(LeaderboardCollection collection, int index, int count)
        {
            if (!Local.SignedIn)
            {
                return new LeaderboardScoreData { Scores = new IScore[0] };
            }
            List<Player> rows = this.Board(collection).ToList();
            IScore[] page = rows.Skip(index).Take(count).ToArray();
            return new LeaderboardScoreData
            {
                Valid = true,
                Scores = page,
                PrevPageToken = index > 0 ? new ScorePageToken { Collection = collection, Index = index } : null,
                NextPageToken = index + page.Length < rows.Count
                    ? new ScorePageToken { Collection = collection, Index = index + page.Length, Forward = true }
                    : null,
            };
        }

        public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
        {
            callback(Players.Concat(new[] { Local }).Where(p => userIds.Contains(p.id)).ToArray());
        }

        /// <summary>
        /// Keeps the signed-in player's best score.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Local.SignedIn && (Local.Best == null || score > Local.Best))
            {
                Local.Best = score;
            }
            callback(Local.SignedIn);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (Local.SignedIn)
            {
                this.Achievements.Add(achievementId);
            }
            callback(Local.SignedIn);
        }

        /// <summary>
        /// Prints the board, best first.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Console.WriteLine("leaderboard:");
            int rank = 1;
            foreach (Player player in this.Board(LeaderboardCollection.Public))
            {
                Console.WriteLine("  " + rank++ + ". " + player.userName + " " + player.Best);
            }
        }
    }
}
