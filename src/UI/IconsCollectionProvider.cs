/*
 * Loads the icon collection from an asset bundle and looks sprites up by category and name. Load
 * subscribes to the shared downloader event and queues a download tagged "icons".
 * OnIconsDownloaded waits for that tag, unsubscribes and keeps the first downloaded object.
 * GetIcon reads that stored collection, so it must only be called after the download has arrived.
 * Before then, or after UnLoad, _collection is missing.
 */
using System;
using Core;
using Core.AssetsManager;
using UnityEngine;

namespace UI
{
    public class IconsCollectionProvider : Singleton<IconsCollectionProvider>
    {
        private IconsCollection _collection;

        private bool _iconsIsLoading;

        public enum IconType 
        {
            Upgrade,
            Task,
            DailyBonus,
            CityScene
        }

        public void Load()
        {
            _iconsIsLoading = true;
            AssetBundleDownloader.main.AssetsDownloaded += OnIconsDownloaded;
            string url = AssetBundlesConfig.GetAssetBundleUrl("icons");
            AssetBundleDownloader.main.QueueBundleDownload<IconsCollection>(url, false, "icons", null, "");
        }

        /// <summary>
        /// The second argument allows destroying an asset, not just a scene object. Any sprite
        /// lookup after this needs Load to run again.
        /// </summary>
        public void UnLoad()
        {
            UnityEngine.Object.DestroyImmediate(_collection, true);
        }

        private void OnIconsDownloaded(UnityEngine.Object[] icon, object dTag)
        {
            var tag = dTag as string;

            // Other downloads use the same event, so results without the "icons" tag are ignored
            // and the handler stays subscribed until its own result arrives.
            if (tag == null || !tag.Equals( "icons"))
            {
                return;
            }

            AssetBundleDownloader.main.AssetsDownloaded -= OnIconsDownloaded;

            // Only the first object of the result is used. If it is not an IconsCollection, the
            // cast yields null.
            _collection = icon[0] as IconsCollection;
            _iconsIsLoading = false;
        }
        
        /// <summary>
        /// Returns the first sprite in that category's list whose name equals iconName exactly
        /// (ordinal, case-sensitive). Returns null when no sprite matches.
        /// </summary>
        public Sprite GetIcon(IconType type, string iconName)
        {
            switch (type)
            {
                case IconType.Upgrade:
                    return _collection.UpgradesIcons.Find(i => i.name.Equals(iconName));
                case IconType.Task:
                    return _collection.TasksIcons.Find(i => i.name.Equals(iconName));
                case IconType.DailyBonus:
                    return _collection.DailyBonusIcons.Find(i => i.name.Equals(iconName));
                case IconType.CityScene:
                    return _collection.CitySceneIcons.Find(i => i.name.Equals(iconName));
                default:
                    return null;
            }
        }
    }
}
