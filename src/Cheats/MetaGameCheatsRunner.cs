/*
 * On Start, deactivates its parent GameObject, which hides everything under it; it requires an
 * Image on the same object.
 */
using Game;
using Game.Boosters;
using Game.Profiles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cheats
{
    [RequireComponent(typeof(Image))]
    public class MetaGameCheatsRunner : MonoBehaviour
    {
        private void Start()
        {
            transform.parent.gameObject.SetActive(false);
        }
    }
}
