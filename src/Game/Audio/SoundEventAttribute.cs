/*
 * Attribute that tags a sound key with a group name and an optional tooltip, which defaults to
 * empty.
 */
using System;
namespace Game.Audio
{
    public class SoundEventAttribute : Attribute
    {
        public string group;
        public string tooltip;

        public SoundEventAttribute(string group, string tooltip = "")
        {
            this.group = group;
            this.tooltip = tooltip;
        }
    }
}
