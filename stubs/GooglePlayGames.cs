// Stand-in for the Play Games sign-in and leaderboard service (GooglePlayGames,
// GooglePlayGames.BasicApi): sign-in succeeds, reported scores are kept in memory per board, and
// showing a board prints it. Not the service itself.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        readonly Dictionary<string, SortedSet<long>> boards = new Dictionary<string, SortedSet<long>>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();

        /// <summary>From now on Social's calls come here.</summary>
        public static void Activate() => Social.Active = Instance;

        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Play Games: signed in");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated)
            {
                if (!boards.ContainsKey(board))
                    boards[board] = new SortedSet<long>(Comparer<long>.Create((x, y) => y.CompareTo(x)));
                boards[board].Add(score);
            }
            callback(authenticated);
        }

        /// <summary>Prints the board, best first.</summary>
        public void ShowLeaderboardUI(string board) =>
            Debug.Log("Leaderboard " + board + ": " + string.Join(", ", boards.GetValueOrDefault(board, new SortedSet<long>())));
    }
}
