/*
 * Identifies the two scenes, Kitchen and Meta; Kitchen is the zero default.
 */
namespace Game
{
    public enum Scene
    {
        Kitchen,
        Meta
    }
}
