using System;
using System.IO;

namespace Core
{
    /// <summary>
    /// Loads a saved PersistentData object from its storagePath.
    /// </summary>
    public class ObjectFileReader<T> where T : PersistentData
    {
        /// <summary>
        /// A missing or empty file gives a new default object, made through T's parameterless
        /// constructor even when it is private. Otherwise the saved object is rebuilt through T's
        /// deserialization constructor; a corrupt file throws.
        /// </summary>
        public T ReadData()
        {
            var fresh = (T)Activator.CreateInstance(typeof(T), true);
            string path = PersistentData.GetFullPath(fresh.storagePath);

            var file = new FileInfo(path);
            if (!file.Exists || file.Length == 0)
            {
                return fresh;
            }

            T loaded = PersistentDataSerializer.Deserialize<T>(File.ReadAllText(path));
            return loaded ?? fresh;
        }
    }
}
