using GooglePlayGames.Native.PInvoke;
using System;

namespace GooglePlayGames
{
    /// <summary>
    /// Represents the method that handles callback's progress.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="progress">Progress.</param>
    /// <param name="callback">Callback.</param>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
