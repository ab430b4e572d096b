// Engine stand-in: engine interfaces the game's scripts implement.
namespace UnityEngine
{
    /// <summary>
    /// Called around the engine's serialization of the object.
    /// </summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }

    /// <summary>
    /// Lets a UI element decide whether a point on the screen hits it.
    /// </summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
