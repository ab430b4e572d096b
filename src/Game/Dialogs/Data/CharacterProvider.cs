/*
 * Gives DCharacter entries a data box type through MultiplyDataBox, adding nothing of its own.
 */
using GameKit.Data;
using UnityEngine;

namespace Game.Dialogs.Data
{
    public class CharacterProvider : MultiplyDataBox<DCharacter>
    {
        public CharacterProvider()
        {
        }
    }
}
