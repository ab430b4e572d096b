/*
 * Three rotation states for an isometric-view object, with None as the zero default.
 */
namespace CookingQueen.Scripts.Game.CityScene.IsometricView
{
    using UnityEngine;

    public enum ObjectRotation
    {
        None,
        Left,
        Right
    }
}
