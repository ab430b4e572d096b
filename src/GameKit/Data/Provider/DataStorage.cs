using System;
using System.Collections.Generic;
using System.Linq;

namespace GameKit.Data.Provider
{
    /// <summary>
    /// Data boxes keyed by the exact type of their objects: a box of a subclass is not seen by
    /// queries for its base class. Queries for a type without a box find nothing.
    /// </summary>
    public class DataStorage : IDataStorage
    {
        private readonly Dictionary<Type, IDataBox> boxes = new Dictionary<Type, IDataBox>();

        /// <summary>
        /// A later box for the same object type replaces the earlier one.
        /// </summary>
        public void AddBox(IDataBox box)
        {
            boxes[box.ObjectType] = box;
        }

        public T First<T>() where T : IDataObject
        {
            IDataBox<T> box = GetBox<T>();
            return box == null ? default(T) : box.FirstOrDefault();
        }

        public T First<T>(Predicate<T> predicate) where T : IDataObject
        {
            IDataBox<T> box = GetBox<T>();
            return box == null ? default(T) : box.FirstOrDefault(o => predicate(o));
        }

        public T ById<T>(string id) where T : IDataObject
        {
            IDataBox<T> box = GetBox<T>();
            if (box == null || id == null)
            {
                return default(T);
            }
            return box[id];
        }

        /// <summary>
        /// The objects found, in the order of ids; ids without an object are left out.
        /// </summary>
        public T[] PackById<T>(params string[] ids) where T : IDataObject
        {
            return ids.Select(ById<T>).Where(o => o != null).ToArray();
        }

        public int Count<T>() where T : IDataObject
        {
            IDataBox<T> box = GetBox<T>();
            return box == null ? 0 : box.Count;
        }

        public IEnumerable<T> All<T>() where T : IDataObject
        {
            IDataBox<T> box = GetBox<T>();
            return box == null ? Enumerable.Empty<T>() : box;
        }

        private IDataBox<T> GetBox<T>() where T : IDataObject
        {
            IDataBox box;
            boxes.TryGetValue(typeof(T), out box);
            return box as IDataBox<T>;
        }
    }
}
