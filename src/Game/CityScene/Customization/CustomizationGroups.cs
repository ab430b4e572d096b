/*
 * Switches between alternative sets of scene objects, each a parent GameObject registered through
 * AddGroup and named by a customization sprite with its [Group] prefix removed. A group
 * customization keeps its step index in the profile under the group name. Each ApplyCustomization
 * call moves one step on, saves the new visibility of the old and new sets, then hides the old set
 * and shows the new one, optionally after camera moves. Past the last step, the set of the final
 * step is shown again and the index is saved as States.Length. The callback runs after the swap
 * finishes, or at once in that past-the-last-step case.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Data;
using Game;
using Game.CityScene.CityCamera;
using Game.Profiles;
using UnityEngine;

namespace Game.CityScene.Customization
{
    public class CustomizationGroups : Singleton<CustomizationGroups>
    {
        /// <summary>
        /// Filled by AddGroup; lookups match on GameObject name.
        /// </summary>
        private List<GameObject>    _groupOfObjects; 
        private CityCamera.CityCamera   _cityCamera;

        public void RegisterCityCamera(CityCamera.CityCamera camera)
        {
            _cityCamera = camera;
        }
        
        public void ApplyCustomization(DCustomization customization, bool showInCamera, Action<string> onGroupChanged = null)
        {
            var groupName = customization.UniqueID.Split('_')[1];

            // -1 means no step has been applied yet, so the set named by the default state is the
            // one showing.
            int currentIdx = Profile.main.HasStateName(groupName) ? Profile.main.GetObjectState(groupName) : -1;
            var newIdx = currentIdx + 1;
            
            Debug.Log("CustomizationGroups for " + groupName + ": " + currentIdx + " to " + newIdx);
            
            // A saved index beyond the last state is logged as an error and nothing changes.
            if (currentIdx != -1 && customization.States.Length <= currentIdx)
            {
                Debug.LogError("CustomizationGroups ApplyCustomization " + customization.UniqueID + " not found state " + newIdx);
                return;
            }
            
            // Example: with 3 states and a saved index of 2, newIdx is 3, so the last state's set
            // is made visible again and 3 is saved, which makes the controller skip further calls.
            if (newIdx >= customization.States.Length)
            {
                var spriteName = customization.States[currentIdx].SpriteForState.Replace("[Group] ", string.Empty);
                var groupParent = _groupOfObjects.Find(go => go.name.Equals(spriteName));

                if (_cityCamera != null && showInCamera)
                {
                    _cityCamera.MoveTo(groupParent.transform.position, () =>
                    {
                        groupParent.SetActive(true);
                    });
                }
                else
                    groupParent.SetActive(true);
                
                Debug.Log("CustomizationGroups: " + spriteName + " was invisible, set visible");
                
                Profile.main.SetGroupState(spriteName, true);
                Profile.main.SetObjectState(groupName, newIdx, "");

                onGroupChanged?.Invoke(customization.UniqueID);
            }
            else
            {
                // Example: with saved index -1, the old set comes from DefaultState and the new
                // one from States[0].
                var oldGroupName = currentIdx == -1
                    ? customization.SpriteForDefaultState.Replace("[Group] ", string.Empty)
                    : customization.States[currentIdx].SpriteForState.Replace("[Group] ", string.Empty);
                var newGroupName = customization.States[newIdx].SpriteForState.Replace("[Group] ", string.Empty);
                
                // Visibility and index are saved before any camera move, so the profile already
                // reflects the change while the animation plays.
                Profile.main.SetGroupState(oldGroupName, false);
                Profile.main.SetGroupState(newGroupName, true);
                Profile.main.SetObjectState(groupName, newIdx, "");

                Debug.Log("ApplyCustomizationForGroup " + groupName + " oldGroup = " + oldGroupName + ", newGroup = " + newGroupName);
                
                // The new set is activated only from the old set's completion callback, so the two
                // camera moves run one after the other.
                DeactivateOldGroup(oldGroupName, showInCamera, 
                    () => ActivateNewGroup(newGroupName, showInCamera, customization, newIdx, onGroupChanged));
            }
        }

        private void DeactivateOldGroup(string oldGroupName, bool showInCamera, Action onComplete)
        {
            // The name Invisible stands for no set, so there is nothing to hide and the chain
            // continues directly.
            if (oldGroupName.Equals("Invisible") == false)
            {
                var oldGroupParent = _groupOfObjects.Find(go => go != null && go.name.Equals(oldGroupName));
                
                if (_cityCamera != null && showInCamera)
                {
                    _cityCamera.MoveTo(oldGroupParent.transform.position, () =>
                    {
                        oldGroupParent.SetActive(false);
                        
                        onComplete.Invoke();
                    });
                }
                else
                {
                    oldGroupParent.SetActive(false);
                
                    onComplete.Invoke();
                }
            }
            else
            {
                onComplete.Invoke();
            }
        }
        
        private void ActivateNewGroup(string newGroupName, bool showInCamera, DCustomization customization, int newIdx, 
            Action<string> onGroupChanged)
        {
            GameObject newGroupParent = null;

            if (newGroupName.Equals("Invisible") == false)
            {
                newGroupParent = _groupOfObjects.Find(go => go != null && go.name.Equals(newGroupName));
                
                if (_cityCamera != null && showInCamera)
                {
                    _cityCamera.MoveTo(newGroupParent.transform.position, () =>
                    {
                        newGroupParent.SetActive(true);

                        // The Default effect plays only on children whose renderers are visible on
                        // screen, and only in the camera path.
                        if (customization.States[newIdx].EffectToState == EffectForState.Default)
                        {
                            for (int i = 0; i < newGroupParent.transform.childCount; i++)
                            {
                                var child = newGroupParent.transform.GetChild(i);
                                
                                if (child.GetComponent<Renderer>().isVisible)
                                    CitySceneEffectsController.main.PlayDefaultEffect(child.position);
                            }
                        }
                        
                        onGroupChanged?.Invoke(customization.UniqueID);
                    });
                }
                else
                {
                    // Without the camera, no effect is played.
                    newGroupParent.SetActive(true);
                    
                    onGroupChanged?.Invoke(customization.UniqueID);
                }
            }
            else
            {
                onGroupChanged?.Invoke(customization.UniqueID);
            }
        }
        
        public void AddGroup(GameObject group)
        {
            if (_groupOfObjects == null)
                _groupOfObjects = new List<GameObject>(50);

            _groupOfObjects.Add(group);

            // A group with no saved state starts visible when some customization names it as its
            // default set; the saved state then decides whether it is active.
            if (Profile.main.HasGroupState(group.name) == false && DataManager.Data.First<DCustomization>(
                    customize => customize.SpriteForDefaultState.StartsWith("[Group] ")
                               && customize.SpriteForDefaultState.Replace("[Group] ", string.Empty).Equals(group.name)) != null)
                Profile.main.SetGroupState(group.name, true);
            
            group.SetActive(Profile.main.GetGroupState(group.name));
        }
    }
}
