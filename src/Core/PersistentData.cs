using System;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Saved player data. Subclasses are ISerializable: GetObjectData writes their fields under
    /// fixed keys and a (SerializationInfo, StreamingContext) constructor reads them back, through
    /// <see cref="PersistentDataSerializer"/>. ObjectFileReader&lt;T&gt; loads them.
    /// </summary>
    [Serializable]
    public abstract class PersistentData : MessengeHandler, IDiskWritable
    {
        /// <summary>
        /// The save file. A relative path is taken under Application.persistentDataPath.
        /// </summary>
        public abstract string storagePath { get; }

        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

        /// <summary>
        /// Saves this object at once, replacing the whole file.
        /// </summary>
        protected void SetDirty()
        {
            string path = GetFullPath(storagePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, PersistentDataSerializer.Serialize(this));
        }

        internal static string GetFullPath(string storagePath)
        {
            return Path.Combine(Application.persistentDataPath, storagePath);
        }
    }
}
