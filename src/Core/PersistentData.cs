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
        /// Saves this object at once, replacing the whole file. A failed save is logged and the
        /// game goes on with the data in memory.
        /// </summary>
        protected void SetDirty()
        {
            string path = GetFullPath(storagePath);
            try
            {
                string text = PersistentDataSerializer.Serialize(this);
                string directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                // Written beside the file first, so an interrupted save never leaves half a file.
                string temporaryPath = path + ".tmp";
                File.WriteAllText(temporaryPath, text);
                File.Move(temporaryPath, path, true);
            }
            catch (Exception exception)
            {
                Debug.LogError("Could not save " + GetType().Name + " to " + path);
                Debug.LogException(exception);
            }
        }

        internal static string GetFullPath(string storagePath)
        {
            return Path.Combine(Application.persistentDataPath, storagePath);
        }
    }
}
