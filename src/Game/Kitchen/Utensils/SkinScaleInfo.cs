/*
 * A serializable pair of a skin name and a 2D offset, both set by the constructor.
 */
using UnityEngine;

namespace Game.Kitchen.Utensils
{[System.Serializable]
public struct SkinScaleInfo
{
    public string skinName;
    public Vector2 offset;

    public SkinScaleInfo(string name, Vector2 pos) {
        skinName = name;
        offset = pos;
    }
}
}
