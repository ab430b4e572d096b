/*
 * Gives wave settings by peeking at or popping the next entry.
 */
namespace Game.Kitchen.Visitors.Spawning {
    public interface IVisitorsWaveSettingsRepository {
        IVisitorsWaveSettings   PeekSettings();
        IVisitorsWaveSettings   PopSettings();
    }
}
