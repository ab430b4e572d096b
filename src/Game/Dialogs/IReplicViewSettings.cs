/*
 * Supplies the actor name id and the text id of a replic.
 */
namespace Game.Dialogs
{
    public interface IReplicViewSettings
    {
        string ActorNameID { get; }
        string ReplicTextID { get; }
    }
}
