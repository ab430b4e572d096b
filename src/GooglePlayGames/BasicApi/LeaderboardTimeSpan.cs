/*
 * Leaderboard time span: daily, weekly or all time, from 1.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    };
}
