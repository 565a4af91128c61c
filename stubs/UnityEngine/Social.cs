// Stand-in for UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces it uses: a local
// user whose sign-in always succeeds; callbacks come during the next frame, as from a platform.
// LeaderboardShown and ReportedScores are not Unity API: they let tests see the calls.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }
}

namespace UnityEngine
{
    public static partial class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public bool underage { get { return false; } }
            public string userName { get { return authenticated ? "Player" : string.Empty; } }
            public string id { get { return authenticated ? "1" : "0"; } }

            public void Authenticate(Action<bool> callback)
            {
                StandIn.Post(() =>
                {
                    authenticated = true;
                    if (callback != null)
                        callback(true);
                });
            }
        }

        static readonly LocalUser s_LocalUser = new LocalUser();

        // Not Unity API: how many times the leaderboard was opened.
        public static int LeaderboardShown;

        // Not Unity API: every ReportScore call, in order.
        public static readonly List<(long score, string board)> ReportedScores = new List<(long score, string board)>();

        static Social()
        {
            StandIn.OnReset += () =>
            {
                s_LocalUser.authenticated = false;
                LeaderboardShown = 0;
                ReportedScores.Clear();
            };
        }

        public static ILocalUser localUser
        {
            get { return s_LocalUser; }
        }

        public static void ShowLeaderboardUI()
        {
            LeaderboardShown++;
        }

        // Succeeds when the local user is signed in.
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportedScores.Add((score, board));
            bool success = s_LocalUser.authenticated;
            StandIn.Post(() =>
            {
                if (callback != null)
                    callback(success);
            });
        }
    }
}
