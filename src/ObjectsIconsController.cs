/*
 * Creates world-space sprite icons by name, fades them in, and keeps them in a list so they can
 * later be faded out and destroyed by name. Sprites come from the city-scene icon collection, and
 * each icon gets a SceneIcon component that carries its tap action.
 */
using System;
using System.Collections.Generic;
using Core;
using DG.Tweening;
using UI;
using UI.City;
using UnityEngine;

public class ObjectsIconsController : Singleton<ObjectsIconsController>
{
    private List<GameObject> _icons = new List<GameObject>(50);
        
    public void ShowIcon(string iconName, Vector3 position, string onTapTag = null, Action<string> onTap = null)
    {
        Sprite icon = IconsCollectionProvider.main.GetIcon(IconsCollectionProvider.IconType.CityScene, iconName);
        if (icon == null)
        {
            Debug.LogError($"ShowIcon {iconName} not found sprite in IconsCollectionProvider");
            return;
        }

        // The GameObject is named after the sprite, not after iconName, and HideIcon searches by
        // that name.
        GameObject ico = new GameObject(icon.name);
        SpriteRenderer icoSpRenderer = ico.AddComponent<SpriteRenderer>();
        icoSpRenderer.sprite = icon;
        // Starts fully transparent on the UI sorting layer at order -1, then fades in over 0.5
        // seconds.
        icoSpRenderer.color = new Color(icoSpRenderer.color.r, icoSpRenderer.color.g, icoSpRenderer.color.b, 0);
        icoSpRenderer.sortingLayerName = "UI";
        icoSpRenderer.sortingOrder = -1;

        SceneIcon sceneIcon = ico.AddComponent<SceneIcon>();
        sceneIcon.SetAction(onTapTag, onTap);

        ico.transform.position = position;

        icoSpRenderer.DOFade(1f, 0.5f);
        _icons.Add(ico);
    }

    public void HideIcon(string iconName)
    {
        // With duplicate names, Find returns the earliest icon added.
        var icon = _icons.Find(ico => ico.name.Equals(iconName));

        if (icon == null)
        {
            Debug.LogError($"HideIcon {iconName} not found GameObject in _icons");
            return;
        }

        icon.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
        // Destruction waits 0.6 seconds so the 0.5-second fade-out finishes first; the icon leaves
        // the list at once.
        GameObject.Destroy(icon, 0.6f);
        _icons.Remove(icon);
    }
}
