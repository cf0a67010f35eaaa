// Stand-in for Unity's social platform contract (UnityEngine.SocialPlatforms): only the members the game's scripts use.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>An achievement; named only as a type.</summary>
    public interface IAchievement
    {
    }

    /// <summary>The player signed in (or not) on the active platform.</summary>
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    /// <summary>A platform that signs the player in and takes achievement and score reports.</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ReportScore(long score, string board, Action<bool> callback);
    }
}
