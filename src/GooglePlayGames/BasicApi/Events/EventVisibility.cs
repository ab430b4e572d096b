/*
 * Event visibility, Hidden or Revealed, numbered from 1.
 */
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2,
    }
}
