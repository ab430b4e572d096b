/*
 * Scene builder lifecycle: Init, UnLoad, and a flag that reports whether building has finished.
 */
namespace Game
{
    public interface ISceneBuilder
    {
        bool IsFinishBuildScene { get; }
        
        void Init();

        void UnLoad();
    }
}
