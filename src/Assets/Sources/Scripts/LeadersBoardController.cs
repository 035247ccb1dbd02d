/*
 * Keeps a merged, score-sorted list of leaderboard names for display, built from a Google Play
 * Games friends leaderboard and from player-centred global pages, and also reports scores and
 * achievements. Init adds the local record and starts sign-in. A successful sign-in loads the
 * player's own score and starts the friends chain, which pages through friends and then starts an
 * upward and a downward global chain. Each global page resolves user names, drops scores too close
 * to the last accepted one, and re-merges everything into AllUsers. The dictionaries and the
 * static page counters are shared by all of these asynchronous callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Sources.Scripts.Controll;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


namespace Assets.Sources.Scripts
{
    public class LeadersBoardController : MonoBehaviour
    {
        /// <summary>
        /// Minimum score gap in points: a global row is taken only if it differs from the last
        /// accepted score by more than 10, and the merge drops entries less than 10 above the last
        /// kept one.
        /// </summary>
        private const int IntervalValue = 10;
        private const string LeaderboardId = "YOUR_LEADERBOARD_ID";
        /// <summary>
        /// Rows taken so far by the upward global chain, which follows previous-page tokens. It is
        /// static, so it is shared by every instance, and this class only ever adds to it.
        /// </summary>
        private static ulong IndexScoresUp = 0;
        /// <summary>
        /// Rows taken so far by the downward global chain, which follows next-page tokens. Like the
        /// upward counter it is static and only ever grows.
        /// </summary>
        private static ulong IndexScoresDown = 0;
        /// <summary>
        /// Built once for the type; Authenticate passes it to InitializeInstance on every call.
        /// </summary>
        private static readonly PlayGamesClientConfiguration ClientConfiguration = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();                        
        /// <summary>
        /// Score mapped to display name and iterated in ascending score order. Because the score is
        /// the key, two players with the same score cannot both appear, and the first one added
        /// keeps the slot.
        /// </summary>
        public SortedDictionary<int, string> AllUsers = new SortedDictionary<int, string>();
        /// <summary>
        /// Global names by score, gathered across all up and down pages.
        /// </summary>
        public Dictionary<int, string> AnotherUsers = new Dictionary<int, string>(); 
        /// <summary>
        /// Friends keyed by name with their score, the reverse of the other maps.
        /// </summary>
        public Dictionary<string, int> FriendUsers = new Dictionary<string, int>(); 
        /// <summary>
        /// Score threshold mapped to achievement id.
        /// </summary>
        public Dictionary<int, string> Achievements = new Dictionary<int, string>();
        /// <summary>
        /// Last global score accepted into AnotherUsers. It carries over between pages of both
        /// chains, so the gap check continues across page boundaries.
        /// </summary>
        private long _prevAnotherValue = 0;
        /// <summary>
        /// Set only by a successful sign-in; GetData and ShowLeaderBoard use it to choose between
        /// requesting data and signing in again.
        /// </summary>
        private bool _success = false;
        /// <summary>
        /// Becomes true after any valid friends response, even an empty one.
        /// </summary>
        private bool _getLeaders = false;

        /// <summary>
        /// Meant to run once: a second call would hit Dictionary.Add with duplicate keys and throw.
        /// </summary>
        public void Init(string myRecord)
        {
            // A null or empty record adds nothing; otherwise Convert.ToInt32 must be able to parse
            // it, and the label marks the local player.
            if (!string.IsNullOrEmpty(myRecord)) AllUsers.Add(Convert.ToInt32(myRecord), "[FFA07A]Me[-]");
            Achievements.Add(200, "YOUR_ACHIEVEMENT_ID_200");
            Achievements.Add(400, "YOUR_ACHIEVEMENT_ID_400");
            Achievements.Add(600, "YOUR_ACHIEVEMENT_ID_600");
            Achievements.Add(800, "YOUR_ACHIEVEMENT_ID_800");
            Achievements.Add(1000, "YOUR_ACHIEVEMENT_ID_1000");

            Authenticate();
            
        }

        private void Authenticate()
        {
            PlayGamesPlatform.Activate();
            PlayGamesPlatform.InitializeInstance(ClientConfiguration);
            PlayGamesPlatform.Activate();
            // The callback either does the signed-in work or starts GetData polling; every failed
            // attempt starts one more polling coroutine.
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
                    _success = true;
                    LoadMyScore();
                    GetLeaderBoardFriends();
                }
                else
                {
                    StartCoroutine(GetData());
                }
                    
            });
        }

        /// <summary>
        /// Reports 100 percent progress only when value exactly equals a threshold, so 400 counts
        /// but 401 does not; the result of the report is ignored.
        /// </summary>
        public void ReportProgress(int value)
        {
            if (Achievements.ContainsKey(value))
            {
                PlayGamesPlatform.Instance.ReportProgress(
                    Achievements[value], 100, (success) =>
                    {
                    });
            }
        }


        /// <summary>
        /// Checks every 15 seconds. Nothing is requested until a later sign-in sets _success; after
        /// that it asks for friends on each pass while AllUsers holds 5 or fewer entries, and it
        /// ends once there are more.
        /// </summary>
        private IEnumerator GetData()
        {
            while (true)
            {
                if (_success)
                {
                    if (AllUsers.Count <= 5)
                    {
                        GetLeaderBoardFriends();
                    }
                    else
                    {
                        yield break;
                    }
                }
                yield return new WaitForSeconds(15f);
            }
            
        }

        /// <summary>
        /// Opens the leaderboard UI straight after starting any sign-in or friends request, without
        /// waiting for their callbacks.
        /// </summary>
        public void ShowLeaderBoard()
        {
            if (!_success)
            {
                Authenticate();
            }
            else
            {
                if (!_getLeaders)
                {
                    GetLeaderBoardFriends();
                }
            }
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }

        /// <summary>
        /// The success flag passed to the callback is not used.
        /// </summary>
        public void SetRecord(int valueRecord)
        {
            PlayGamesPlatform.Instance.ReportScore(valueRecord, LeaderboardId, (bool success) =>
            {
            });
        }

        /// <summary>
        /// Linear search by id that returns null when the profile is not in the loaded set; callers
        /// then skip that score.
        /// </summary>
        private IUserProfile FindUser(IUserProfile[] users, string userid)
        {
            foreach (var user in users)
            {
                if (user.id == userid) return user;
            }
            return null;
        }

        /// <summary>
        /// Loads up to 100 public all-time rows centred on the player and passes them to
        /// AddDataGlobal as the first upward page. Exceptions thrown by the call itself are
        /// swallowed, and an invalid response ends the chain without a merge.
        /// </summary>
        internal void GetLeaderBoardGloabalUp()
        {
            try
            {
                PlayGamesPlatform.Instance.LoadScores(
                LeaderboardId,
                LeaderboardStart.PlayerCentered,
                100, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime,
                (data) =>
                {
                    if (data.Valid)
                    {
                        AddDataGlobal(data, true);
                    }
                });
            }
            catch
            {
            }
           
        }

        internal void GetLeaderBoardGloabalDown()
        {
            try
            {
                PlayGamesPlatform.Instance.LoadScores(
                    LeaderboardId,
                    LeaderboardStart.PlayerCentered,
                    100, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime,
                    (data) =>
                    {
                        if (data.Valid)
                        {
                            // This first page is not added itself; the rows after it are read 25 at a time.
                            GetNextPage(data, 25, true);
                        }
                    });
            }
            catch
            {
            }
        }

        /// <summary>
        /// If the local player appears among the returned scores, that score is cast to int and
        /// passed to MainController.SetRecord; otherwise nothing is set.
        /// </summary>
        public void LoadMyScore()
        {
            PlayGamesPlatform.Instance.LoadScores(LeaderboardId, (scores) =>
            {
                if (scores != null)
                {
                    foreach (var score in scores)
                    {
                        if (score.userID.Equals(PlayGamesPlatform.Instance.localUser.id))//find user
                        {
                            MainController.Instance.SetRecord((int)score.value);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A valid response with rows starts friend paging, a valid empty response goes straight to
        /// the merge and the global loads, and an invalid response is only logged.
        /// </summary>
        internal void GetLeaderBoardFriends()
        {
            PlayGamesPlatform.Instance.LoadScores(
                LeaderboardId,
                LeaderboardStart.TopScores,
                100, LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime,
                (data) =>
                {
                    if (data.Valid)
                    {
                        if (data.Scores != null && data.Scores.Length > 0)
                        {
                            AddDataFriends(data);
                        }
                        else
                        {
                            AddFriendToAllUsers();
                        }
                        _getLeaders = true;
                    }
                    else
                    {
                        Debug.Log(" valid: " + data.Valid);
                    }
                });
        }

        /// <summary>
        /// Global pages are passed on as downward pages and friend pages go to AddDataFriends. An
        /// empty friend page ends friend paging with the merge, while an empty global page or any
        /// invalid response ends its chain without one.
        /// </summary>
        private void GetNextPage(LeaderboardScoreData data, ulong rowCount, bool global)
        {
            PlayGamesPlatform.Instance.LoadMoreScores(data.NextPageToken, (int)rowCount, (more) =>
            {
                if (more.Valid)
                {
                    if (more.Scores.Length > 0)
                    {
                        if (global)
                            AddDataGlobal(more, false);
                        else AddDataFriends(more);
                    }
                    else if (!global)
                    {
                        AddFriendToAllUsers();
                    }
                }
            });
        }

        /// <summary>
        /// Used only by the upward global chain; an empty or invalid page ends that chain without a
        /// merge.
        /// </summary>
        private void GetPrevPage(LeaderboardScoreData data, ulong rowCount, bool global)
        {
            PlayGamesPlatform.Instance.LoadMoreScores(data.PrevPageToken, (int)rowCount, (more) =>
            {
                if (more.Valid)
                {
                    if (more.Scores.Length > 0)
                    {
                        if (global)
                            AddDataGlobal(more, true);
                        else AddDataFriends(more);
                    }
                }
            });
        }

        /// <summary>
        /// Restarts the merge. The coroutine has no yield before its final yield break, so it runs
        /// to the end inside StartCoroutine.
        /// </summary>
        private void AddGlobalToAllUsers()
        {
            if (_addGlobalToAllUsersIe != null) StopCoroutine(_addGlobalToAllUsersIe);
            _addGlobalToAllUsersIe = AddGlobalToAllUsersIe();
            StartCoroutine(_addGlobalToAllUsersIe);
        }

        private IEnumerator _addGlobalToAllUsersIe;

        private IEnumerator AddGlobalToAllUsersIe()
        {
            // Only scores that are not already keys are added, so an existing entry such as the
            // local player keeps its slot.
            foreach (KeyValuePair<int, string> user in AnotherUsers)
            {
                if (!AllUsers.ContainsKey(user.Key))
                {
                    AllUsers.Add(user.Key, user.Value);
                }
            }
            // Walks upward from a reference of 0: an entry less than 10 above the last kept score
            // is dropped, otherwise it becomes the new reference. With keys 5, 12, 20, 25 and 40
            // it keeps 12, 25 and 40. The local player's entry can be dropped too.
            int prevValue = 0;
            // Removals are collected first because the SortedDictionary is being enumerated.
            List<int> removedList = new List<int>();
            foreach (KeyValuePair<int, string> user in AllUsers)
            {
                if (Mathf.Abs(user.Key - prevValue) < IntervalValue)
                {
                    removedList.Add(user.Key);
                }
                else
                {
                    prevValue = user.Key;
                }
            }
            foreach (int keyEl in removedList)
            {
                if (AllUsers.ContainsKey(keyEl))
                {
                    AllUsers.Remove(keyEl);
                }
            }
            // Friends are added after the thinning, so they are never thinned out; a friend whose
            // score is already a key is not added.
            foreach (KeyValuePair<string, int> user in FriendUsers)
            {
                try
                {
                    if (!AllUsers.ContainsKey(user.Value))
                    {
                        AllUsers.Add(user.Value, user.Key);
                    }
                }
                catch
                {
                }
                
            }
            yield break;
        }

        /// <summary>
        /// Each call also starts both global chains again.
        /// </summary>
        private void AddFriendToAllUsers()
        {
            foreach (KeyValuePair<string, int> user in FriendUsers)
            {
                if (!AllUsers.ContainsKey(user.Value))
                {
                    AllUsers.Add(user.Value, user.Key);
                }
            }
            GetLeaderBoardGloabalUp();
            GetLeaderBoardGloabalDown();
        }

        /// <summary>
        /// up selects the chain: true goes toward higher ranks using previous-page tokens and
        /// IndexScoresUp, false goes toward lower ranks using next-page tokens and IndexScoresDown.
        /// </summary>
        private void AddDataGlobal(LeaderboardScoreData data, bool up)
        {
            List<string> userIds = new List<string>();
            foreach (var score in data.Scores)
            {
                userIds.Add(score.userID);
            }
            PlayGamesPlatform.Instance.LoadUsers(userIds.ToArray(),
                (usersRating) =>
                {
                    // A row is kept only if its profile was found, its score is not yet a key, and
                    // it is more than 10 away from the last accepted score. Starting from 0, the
                    // scores 100, 105 and 120 keep 100 and 120.
                    long prevVal = _prevAnotherValue;
                    foreach (var score in data.Scores)
                    {
                        IUserProfile user = FindUser(usersRating, score.userID);
                        if (user != null && !AnotherUsers.ContainsKey((int)score.value) && Mathf.Abs((int)(score.value - prevVal)) > IntervalValue)
                        {
                            AnotherUsers.Add((int)score.value, user.userName);
                            prevVal = score.value;
                        }
                        
                    }
                    _prevAnotherValue = prevVal;
                    AddGlobalToAllUsers();
                });

            // The next page holds 25 rows, or fewer so that the chain never passes 100. After 60
            // rows it asks for 25 (total 85), then 15 (total 100), then stops. The subtraction
            // runs only while the counter is below 100, so the unsigned value cannot wrap.
            ulong maxCount = 100;
            ulong smallCount = 25;
            if (up)
            {
                // A full player-centred first page of 100 rows takes the counter to 100 at once,
                // so no upward page follows it.
                IndexScoresUp = IndexScoresUp + (ulong) data.Scores.Length;
                if (IndexScoresUp < maxCount)
                {
                    if (IndexScoresUp + smallCount > maxCount)
                    {
                        smallCount = (maxCount - IndexScoresUp);
                    }
                    if (data.PrevPageToken != null)
                    {
                        GetPrevPage(data, smallCount, true);
                    }
                    else
                    {
                        AddGlobalToAllUsers();
                    }
                }
                else
                {
                    AddGlobalToAllUsers();
                }
            }
            else
            {
                // The downward count starts with the first next page, because that chain's initial
                // page never reaches this method.
                IndexScoresDown = IndexScoresDown + (ulong)data.Scores.Length;
                if (IndexScoresDown < maxCount)
                {
                    if (IndexScoresDown + smallCount > maxCount)
                    {
                        smallCount = (maxCount - IndexScoresDown);
                    }
                    if (data.NextPageToken != null)
                    {
                        GetNextPage(data, smallCount, true);
                    }
                    else
                    {
                        AddGlobalToAllUsers();
                    }
                }
                else
                {
                    AddGlobalToAllUsers();
                }
            }
        }

        /// <summary>
        /// Friends are read in pages of 25 until no next-page token or no row is left, then merged.
        /// </summary>
        private void AddDataFriends(LeaderboardScoreData data)
        {
            List<string> userIds = new List<string>();
            foreach (var score in data.Scores)
            {
                userIds.Add(score.userID);
            }
            PlayGamesPlatform.Instance.LoadUsers(userIds.ToArray(),
                (usersRating) =>
                {
                    try
                    {
                        foreach (var score in data.Scores)
                        {
                            IUserProfile user = FindUser(usersRating, score.userID);
                            // A repeated name keeps its first score, and a score whose profile was
                            // not returned is skipped; any exception ends the loop for the rest of
                            // the page.
                            if (user != null && !FriendUsers.ContainsKey(user.userName))
                            {
                                FriendUsers.Add(user.userName, (int) score.value);
                            }
                        }
                    }
                    catch{
                    }
                   
                });

            ulong smallCount = 25;
            if (data.NextPageToken != null)
            {
                GetNextPage(data, smallCount, false);
            }
            else
            {
                // Besides merging the friends, this starts both global chains.
                AddFriendToAllUsers();
            }
        }
    }
}
