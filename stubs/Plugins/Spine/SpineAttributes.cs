// Stands in for spine-unity's inspector attributes: [SpineAnimation] marks a string field as an animation name of
// a skeleton (the editor shows a picker); here it only carries its arguments.
using UnityEngine;

namespace Spine.Unity
{
    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string dataField = "";
        public string startsWith = "";
        public bool includeNone = true;
        public bool fallbackToTextField = false;
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
            this.fallbackToTextField = fallbackToTextField;
        }
    }
}
