/*
 * Holds the items of one order keyed by a caller-chosen index. Completing an item removes it, and
 * the order counts as completed once none remain.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Kitchen.Orders {
    /// <summary>
    /// Представляет последовательность из нескольких элементов заказов с которым работает игрок в данный момент
    /// </summary>
    public class Order : IOrder {

        private readonly Dictionary<int, IOrderItem> items = new Dictionary<int, IOrderItem>();
        public bool FinishAny { get; private set; }

        public Order() {}

        // количество элементов в заказе
        public int totalItems => items.Count;

        public bool isCompleted => items.Count == 0;

        /// <summary>
        /// Dictionary.Add throws on a repeated index.
        /// </summary>
        public void AddItem(int index, IOrderItem item) {
            items.Add(index, item);
        }

        public IOrderItem GetItemAt(int itemIndex) {
            return items[itemIndex];
        }

        public int IndexOfItemWith(string productId) {
            var keyPair = items.FirstOrDefault(item => item.Value.productId == productId);
            // With no match, FirstOrDefault yields an empty pair whose Value is null, which gives
            // -1.
            if (keyPair.Value == null) {
                return -1;
            }
            return keyPair.Key;
        }

        public void SetItemComplete(int itemIndex) {
            // Remove is evaluated first so it always runs; FinishAny then stays true after any
            // successful removal.
            FinishAny = items.Remove(itemIndex) || FinishAny;
        }
    }
}
