/*
 * Which name input a task uses: None, Pet or Player.
 */
namespace Game.Dialogs
{
    public enum InputName
    {
        None,
        Pet,
        Player
    }
}
