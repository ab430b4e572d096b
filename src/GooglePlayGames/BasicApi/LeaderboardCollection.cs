/*
 * Leaderboard collection, Public or Social, numbered from 1.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2,
    }
}
