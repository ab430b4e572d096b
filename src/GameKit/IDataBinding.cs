/*
 * Datable view that can be updated with new data.
 */
using GameKit.Data;

namespace GameKit
{
    public interface IDataBinding<TData> : IDatable<TData>
    {
        void UpdateDataView(TData newdata);
    }
}
