/*
 * Happy, warried and angry fractions, each held to 0 to 1 by the inspector Range.
 */
using UnityEngine;

namespace Game.Kitchen.Visitors.Data
{
    [SerializeField]
    public struct MoodTimePercents
    {
        [Range(0f, 1f)] public float HappyPercent;
        [Range(0f, 1f)] public float WarriedPercent;
        [Range(0f, 1f)] public float AngryPercent;
    }
}
