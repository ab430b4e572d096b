/*
 * Lets a level be prolonged or interrupted.
 */
namespace Game.Levels
{
    public interface IGameSuccessor
    {
        void ProlongGame();
        void InterruptGame();
    }
}
