/*
 * Internal platform hooks: build a PlatformConfiguration from client config, make a token client
 * with a reset flag, fetch player stats through a native API pointer with a status callback, and
 * set popup gravity.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
using System;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
