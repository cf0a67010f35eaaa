// Stand-in for Unity's Social API (sign-in and achievements service): hands every call on to the active platform.
// Until a plug-in activates itself, the active platform is a local one where nobody is signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        /// <summary>The platform calls are handed to. Setting null goes back to the local platform (nothing signed in).</summary>
        public static ISocialPlatform Active
        {
            get
            {
                if (active == null)
                {
                    active = new LocalSocialPlatform();
                }
                return active;
            }
            set
            {
                active = value;
            }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }

    /// <summary>The default platform: nobody can sign in and every report fails.</summary>
    internal class LocalSocialPlatform : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("[Social] not signed in: achievement " + achievementID + " not reported");
            if (callback != null)
            {
                callback(false);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[Social] not signed in: score " + score + " on " + board + " not reported");
            if (callback != null)
            {
                callback(false);
            }
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("[Social] no platform to sign in with");
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
    }
}
