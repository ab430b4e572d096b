/*
 * Declares an empty inspector property attribute with no settings of its own.
 */
using UnityEngine;

namespace Game.CityScene
{
    public class CameraSettingsAttribute : PropertyAttribute
    {
        public CameraSettingsAttribute()
        {
        }
    }
}
