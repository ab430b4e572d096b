/*
 * Untyped data collection: element type, count and reload.
 */
using System;

namespace GameKit.Data
{
    public interface IDataBox
    {
        Type ObjectType { get; }
        int Count { get; }
        void Reload();
    }
}
