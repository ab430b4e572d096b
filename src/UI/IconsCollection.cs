/*
 * Asset that holds four sprite lists, one per icon category. IconsCollectionProvider searches them
 * by sprite name. It can be created from the editor's Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    [CreateAssetMenu]
    [System.Serializable]
    public class IconsCollection : ScriptableObject
    {
        public List<Sprite> UpgradesIcons;

        public List<Sprite> TasksIcons;

        public List<Sprite> DailyBonusIcons;
        
        public List<Sprite> CitySceneIcons;
    }
}
