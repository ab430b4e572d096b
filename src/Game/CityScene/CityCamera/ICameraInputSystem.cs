/*
 * City camera input that is advanced through a parameterless Update call.
 */
namespace Game.CityScene.CityCamera
{
    public interface ICameraInputSystem
    {
        void Update();
    }
}
