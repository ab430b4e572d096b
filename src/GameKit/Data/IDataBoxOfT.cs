/*
 * Typed data box, enumerable over IDataObjects and indexed by string key.
 */
using System.Collections.Generic;

namespace GameKit.Data 
{
    public interface IDataBox<T> : IDataBox,IEnumerable<T> where T : IDataObject 
    {
        T this[string key] {get;}
    }
}
