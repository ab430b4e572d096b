/*
 * Typed query access to IDataObject records: first, first matching a predicate, by id, several ids
 * at once, count and all.
 */
using System.Collections.Generic;

namespace GameKit.Data.Provider
{
    public interface IDataStorage
    {
        T First<T>() where T : IDataObject;
        T ById<T>(string id) where T : IDataObject;
        T[] PackById<T>(params string[] ids) where T : IDataObject;
        int Count<T>() where T : IDataObject;
        T First<T>(System.Predicate<T> predicate) where T : IDataObject;
        IEnumerable<T> All<T>() where T : IDataObject;
    }
}
