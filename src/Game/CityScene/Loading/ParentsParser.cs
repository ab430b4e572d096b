/*
 * Resolves the layout's "parents" entries to scene transforms by name. Each entry reuses an active
 * scene object with that name or gets a newly created empty GameObject, and the transforms are
 * then arranged into their hierarchy. All parents are created in Parse before SetParentsSettings
 * links them, so an entry may name a parent listed after it. ObjectsLoader then looks up each
 * object's parent with GetParentWithName.
 */
using System.Collections.Generic;
using Game.CityScene.Customization;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game.CityScene.Loading
{
    public class ParentsParser
    {
        private Dictionary<string, ParsedParent> parsedParents = new Dictionary<string, ParsedParent>();

        public ParentsParser(JArray parentsData)
        {
            Parse(parentsData);
            SetParentsSettings(parsedParents);
        }

        private void Parse(JArray parentsData)
        {
            // FindObjectsOfType returns only active objects; when names repeat, the first one in
            // the returned array is kept.
            var parentsOnScene = Object.FindObjectsOfType<Transform>();
            var dictionary = new Dictionary<string, Transform>();
            for (var i = 0; i < parentsOnScene.Length; i++)
            {
                if (!dictionary.ContainsKey(parentsOnScene[i].name))
                    dictionary.Add(parentsOnScene[i].name, parentsOnScene[i]);
            }

            foreach (JObject parentInfo in parentsData)
            {
                var name = parentInfo.Value<string>("name");

                if (dictionary.ContainsKey(name))
                {
                    var parent = dictionary[name];
                    var parsedParent = new ParsedParent(parentInfo, parent);
                    // Add throws if a name appears twice in the layout.
                    parsedParents.Add(name, parsedParent);
                    ClearFromPrefabChildren(parent);
                }
                else
                {
                    var transform = new GameObject(name).transform;
                    var parsedParent = new ParsedParent(parentInfo, transform);
                    parsedParents.Add(name, parsedParent);
                }
            }
        }

        private void ClearFromPrefabChildren(Transform parent)
        {
        }

        private void SetParentsSettings(Dictionary<string, ParsedParent> parsedParents)
        {
            foreach (var parsedParent in parsedParents.Values)
            {
                if (!string.IsNullOrEmpty(parsedParent.parentName))
                    parsedParent.transform.parent = this.parsedParents[parsedParent.parentName].transform;

                // Set after reparenting so the position is relative to the new parent.
                parsedParent.transform.localPosition = parsedParent.localPosition;

                if (!string.IsNullOrEmpty(parsedParent.Tag))
                    parsedParent.transform.tag = parsedParent.Tag;
                if ("CustomizationGroup".Equals(parsedParent.Tag))
                    CustomizationGroups.main.AddGroup(parsedParent.transform.gameObject);
            }
        }

        public Transform GetParentWithName(string name)
        {
            // Throws for any name that is not among the layout's parents, including null.
            return parsedParents[name].transform;
        }
    }
}
