/*
 * Utensil subtype that adds no members of its own.
 */
using Game.Kitchen.Products;
using Game.Kitchen.Utensils.Animations;
using UnityEngine;

namespace Game.Kitchen.Utensils
{
    public class DecorUtensil : Utensil
    {
    }
}
