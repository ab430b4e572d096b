/*
 * A ScriptableObject asset that holds the in-app list; GetInappById returns the first entry whose
 * id matches, or null if none does.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public class InappSettings : ScriptableObject
    {
        [SerializeField]
        [Tooltip("The list of the settings for each in-app in the game.")]
        public List<InappParameters> inapps;

        public InappParameters GetInappById(string inappId)
        {
            return inapps.Find(inapp => inapp.id == inappId);
        }
    }
}
