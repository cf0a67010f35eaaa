/*
 * Delegate type taking an id, a progress value as a double, and a callback that receives a bool.
 */
using System;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
