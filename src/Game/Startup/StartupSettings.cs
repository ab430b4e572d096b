/*
 * Serializable startup settings: the config files and asset bundles to load, a required version
 * string and restaurant names. Each FileInfo turns its Type and Name into a download URL through
 * AssetBundlesConfig.
 */
using System;
using Core.AssetsManager;

namespace Game.Startup
{
    /// <summary>
    /// Настройки скриптов проверки игры
    /// </summary>
    [Serializable]
    public class GameConfigs
    {
        public FileInfo[] ConfigFiles;

        public FileInfo[] MainAssetsBundles;
        public FileInfo[] BackgroundAssetsBundles;
        
        public string RequireVersion;
        public string[] RestaurantNames;
    }

    [Serializable]
    public class FileInfo
    {
        public string Type;
        public string Name;

        /// <summary>
        /// Only the exact Type strings "ConfigFile" and "AssetBundle" map to a URL builder; any
        /// other Type returns an empty string.
        /// </summary>
        public string GetUrl()
        {
            if (Type.Equals("ConfigFile"))
            {
                return AssetBundlesConfig.GetConfigFileUrl(Name);
            }
            if (Type.Equals("AssetBundle"))
            {
                return AssetBundlesConfig.GetAssetBundleUrl(Name);
            }

            return "";
        }
    }
}
