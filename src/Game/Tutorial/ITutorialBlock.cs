/*
 * Tutorial step that is started and reports when finished.
 */
namespace Game.Tutorial
{
    public interface ITutorialBlock
    {
        bool isFinished { get; }
        void Start();
    }
}
