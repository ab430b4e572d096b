// Stands in for spine-unity's SkeletonDataAsset: the asset holding a skeleton's data. Here the data is only what
// the game reads (animation names and durations, skin names), kept in public fields of plain serializable types so
// that AssetBundle.LoadFromFile can build the asset from a placeholder file by setting the fields by name, e.g.
// { "animations": [ { "name": "go", "duration": 2 } ], "skins": [ "default" ] }.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration;
        }

        public List<AnimationInfo> animations = new List<AnimationInfo>();

        /// <summary>Skin names; an empty list means the skins are not described, and any skin name is accepted.</summary>
        public List<string> skins = new List<string>();

        /// <summary>Builds the skeleton data from the fields (a fresh copy on each call). Never null.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            var data = new SkeletonData();
            if (animations != null)
            {
                foreach (var info in animations)
                {
                    if (info != null && !string.IsNullOrEmpty(info.name)) data.animations.Add(new Animation(info.name, info.duration));
                }
            }
            if (skins != null)
            {
                foreach (var skin in skins)
                {
                    if (!string.IsNullOrEmpty(skin) && skin != "default") data.skins.Add(skin);
                }
            }
            return data;
        }
    }
}
