/*
 * Contract for ISerializable objects that also report the path they are stored at.
 */
using System.Runtime.Serialization;

namespace Core
{
    public interface IDiskWritable : ISerializable
    {
        string storagePath { get; }
    }
}
