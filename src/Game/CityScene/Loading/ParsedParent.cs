/*
 * Holds one "parents" entry of the layout: the resolved transform, its local position, the name of
 * its own parent and an optional tag, which ParentsParser applies after all parents exist.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game.CityScene.Loading
{
    public class ParsedParent
    {
        public Transform transform;
        public Vector3 localPosition;
        public string parentName;
        public string Tag;

        public ParsedParent(JObject parentInfo, Transform transform)
        {
            this.transform = transform;
            
            var positionInfo = parentInfo.Value<JArray>("position");
            localPosition = new Vector3(positionInfo[0].Value<float>(), positionInfo[1].Value<float>(), positionInfo[2].Value<float>());
            parentName = parentInfo.Value<string>("parent");
            Tag = parentInfo.Value<string>("tag");
        }
    }
}
