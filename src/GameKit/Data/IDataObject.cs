/*
 * Any data record identified by a UniqueID string.
 */
namespace GameKit.Data
{
    public interface IDataObject
    {
        string UniqueID { get; }
    }
}
