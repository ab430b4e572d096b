// Stands in for the Spine runtime's data types (spine-csharp): SkeletonData (the animations and skins of a
// skeleton), Animation (a name and a duration; no timelines: nothing is posed or drawn here), Skeleton (the data
// in use, the tint r/g/b/a and the skin), Event and AtlasPage (types only, named by the in-tree src/Spine files).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        // Lowercase public fields: the game reads them directly (the real runtime keeps them internal).
        public string name;
        public float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public float Duration
        {
            get { return duration; }
        }
    }

    public class SkeletonData
    {
        internal readonly ExposedList<Animation> animations = new ExposedList<Animation>();
        internal readonly List<string> skins = new List<string>();

        public ExposedList<Animation> Animations
        {
            get { return animations; }
        }

        /// <summary>The animation of that name, or null.</summary>
        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) return null;
            foreach (var animation in animations)
            {
                if (animation.name == animationName) return animation;
            }
            return null;
        }
    }

    public class Skeleton
    {
        public SkeletonData data;
        // The tint; a is the alpha. Public because the game writes skeleton.a directly.
        public float r = 1f, g = 1f, b = 1f, a = 1f;
        internal string skin;

        public Skeleton(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            this.data = data;
        }

        public SkeletonData Data
        {
            get { return data; }
        }

        /// <summary>
        /// Null, empty or "default" selects the default skin. A name the data does not list throws, as in the
        /// runtime; data that lists no skins at all (a placeholder that does not describe them) accepts any name.
        /// </summary>
        public void SetSkin(string skinName)
        {
            if (string.IsNullOrEmpty(skinName) || skinName == "default")
            {
                skin = null;
                return;
            }
            if (data.skins.Count > 0 && !data.skins.Contains(skinName))
            {
                throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            }
            skin = skinName;
        }

        /// <summary>No slots are modelled here, so there is no slot state to reset.</summary>
        public void SetSlotsToSetupPose()
        {
        }

        public void SetToSetupPose()
        {
            SetSlotsToSetupPose();
        }
    }

    /// <summary>A Spine event; only named as a type (the in-tree SpineEventDelegate).</summary>
    public class Event
    {
    }

    /// <summary>A texture atlas page; only named as a type (the in-tree TextureLoader).</summary>
    public class AtlasPage
    {
    }
}
