/*
 * A serializable record for one in-app product, edited inside InappSettings. IAPManager registers
 * it with the store by id and googleStoreId, and on purchase grants itemAmount of the given
 * currency type.
 */
using System;
using Game;
using Game.Profiles;
using UnityEngine;

namespace Core
{
    [Serializable]
    public class InappParameters
    {
        [Tooltip("The in-game id of the in-app.")]
        public string id;

        [Tooltip("The id of the in-app in the AppStore.")]
        public string appStoreId;

        [Tooltip("The id of the in-app in the Google Play Store.")]
        public string googleStoreId;

        [Tooltip("The icon of the in-app displayed in the store widget.")]
        public Sprite icon;

        [Tooltip("The type of the items that user gains from this in-app.")]
        public Currency type;

        [Tooltip("The amount of items which user buy that user gains from the in-app.")]
        public int itemAmount;
    }
}
