/*
 * Cheat component derived from BaseCheatScript that declares no members of its own.
 */
using UnityEngine;

namespace Cheats
{
    public class DeleteCacheCheat : BaseCheatScript
    {
      
    }
}
