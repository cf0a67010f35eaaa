// Stand-in for the Google Play Games plug-in's platform (sign-in, achievements and leaderboards service):
// signing in always succeeds, and each report is printed and kept in a public static list.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>One achievement progress report.</summary>
        public class AchievementReport
        {
            public readonly string id;
            public readonly double progress;

            internal AchievementReport(string id, double progress)
            {
                this.id = id;
                this.progress = progress;
            }
        }

        /// <summary>One leaderboard score report.</summary>
        public class ScoreReport
        {
            public readonly long score;
            public readonly string board;

            internal ScoreReport(long score, string board)
            {
                this.score = score;
                this.board = board;
            }
        }

        /// <summary>Every achievement progress reported so far, oldest first.</summary>
        public static readonly List<AchievementReport> achievementsReported = new List<AchievementReport>();

        /// <summary>Every score reported so far, oldest first.</summary>
        public static readonly List<ScoreReport> scoresReported = new List<ScoreReport>();

        private static PlayGamesPlatform instance;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        private PlayGamesPlatform()
        {
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
        }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
            Social.Active = instance;
            return instance;
        }

        /// <summary>For the host and tests: clears the lists, signs out, forgets the instance and gives Social back its local platform.</summary>
        public static void Reset()
        {
            achievementsReported.Clear();
            scoresReported.Clear();
            if (instance != null && Social.Active == instance)
            {
                Social.Active = null;
            }
            instance = null;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievementsReported.Add(new AchievementReport(achievementID, progress));
            Console.WriteLine("[PlayGames] achievement " + achievementID + " progress " + progress);
            if (callback != null)
            {
                // Here the callback is always given true, whereas the real plug-in passes on
                // whether the Play Games service accepted the report.
                callback(true);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            scoresReported.Add(new ScoreReport(score, board));
            Console.WriteLine("[PlayGames] score " + score + " on " + board);
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            // Here the call is only printed, whereas the real plug-in opens the leaderboard
            // screen.
            Console.WriteLine("[PlayGames] would show leaderboard " + leaderboardId);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[PlayGames] would show achievements");
        }

        private class PlayGamesLocalUser : ILocalUser
        {
            private bool signedIn;

            public bool authenticated
            {
                get { return signedIn; }
            }

            public void Authenticate(Action<bool> callback)
            {
                // No service is asked here, so the callback never gets false, whereas in the real
                // plug-in sign-in can fail.
                signedIn = true;
                Console.WriteLine("[PlayGames] signed in");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
