namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// A representation of a player.
    /// </summary>
    public class Player : PlayGamesUserProfile
    {
        /// <summary>
        /// Internal, so only code in this assembly creates players.
        /// </summary>
        internal Player(string displayName, string playerId, string avatarUrl) 
            : base (displayName, playerId, avatarUrl)
        {
        }
    }
}
