using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.Utils
{
    /// <summary>
    /// Finds active scene objects by their name. Null when nothing matches.
    /// </summary>
    public static class GameObjectUtils
    {
        public static T FindByName<T>(string name) where T : Component
        {
            foreach (T component in Object.FindObjectsOfType<T>())
            {
                if (component.gameObject.name == name)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// An object with upgrades is spawned under the name of its current upgrade level's prefab,
        /// which is the base name with a level suffix (for example "pan" as "pan_2"). So with
        /// hasUpgrades an exact match is preferred, and otherwise an object named the base name
        /// followed by anything but a letter is taken ("pan_2", not "pancake").
        /// </summary>
        public static GameObject FindByName(string name, bool hasUpgrades)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            GameObject upgradedMatch = null;
            foreach (GameObject candidate in Object.FindObjectsOfType<GameObject>())
            {
                string candidateName = candidate.name;
                if (candidateName == name)
                {
                    return candidate;
                }
                if (hasUpgrades && upgradedMatch == null && IsUpgradedName(candidateName, name))
                {
                    upgradedMatch = candidate;
                }
            }
            return upgradedMatch;
        }

        private static bool IsUpgradedName(string candidateName, string baseName)
        {
            return candidateName.Length > baseName.Length
                && candidateName.StartsWith(baseName, StringComparison.Ordinal)
                && !char.IsLetter(candidateName[baseName.Length]);
        }
    }
}
