/*
 * Read from cache or network, or from the network only.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly,
    }
}
