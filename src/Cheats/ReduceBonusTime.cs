/*
 * Cheat component derived from BaseCheatScript that declares no members of its own.
 */
namespace Cheats
{
    public class ReduceBonusTime : BaseCheatScript
    {
       
    }
}
