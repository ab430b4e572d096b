/// <summary>
/// Holds the Google Play Games leaderboard identifier as a compile-time string constant.
/// </summary>
public static class GPGSIds
{
	public const string leaderboard = "YOUR_LEADERBOARD_ID";
}
