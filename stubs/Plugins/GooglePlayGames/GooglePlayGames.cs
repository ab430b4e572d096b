// Stands in for the Google Play Games plugin types that the in-tree pieces of it (src/GooglePlayGames/**) name but
// do not declare. Types only: no game code calls Google Play Games, and nothing here does anything.
namespace GooglePlayGames
{
    /// <summary>A player's profile; base of the in-tree Multiplayer.Player.</summary>
    public class PlayGamesUserProfile
    {
        internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
        }
    }

    internal interface TokenClient
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
    }

    public enum CommonStatusCodes
    {
        Success = 0
    }

    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    internal abstract class PlatformConfiguration
    {
    }
}
