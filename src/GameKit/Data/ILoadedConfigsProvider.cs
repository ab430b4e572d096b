/*
 * Data box that loads its config data from a JSON string.
 */
namespace GameKit.Data
{
    public interface ILoadedConfigsProvider : IDataBox
    {
        void LoadConfigData(string jsonString);
    }
}
