/*
 * Disposable web request for a version string, with UnityWebRequest sending and an error.
 */
using System;
using UnityEngine.Networking;

namespace Game.VersionChecker
{
    public interface IVersionRequest : IDisposable
    {
        UnityWebRequestAsyncOperation SendWebRequest();
        string error { get; }
        string GetVersionString();

    }
}
