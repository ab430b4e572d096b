using UnityEngine;

namespace Game.Kitchen.Orders {
    /// <summary>
    /// Представляет данные определённое сложным продуктом и на данный
    /// момент доступные на кухне
    /// </summary>
    public class OrderItem : IOrderItem {
        /// <summary>
        /// Immutable; the id is matched against weight ids and against other items to deduplicate.
        /// </summary>
        public string productId { get; }
        public string animationName { get; }
		public int price { get; }

        public float scale { get;  }
        public Vector2 offset { get; }

        public OrderItem(string productId, string animationName, int price, float scale, Vector2 offset) {
            this.productId = productId;
            this.animationName = animationName;
            this.price = price;

            this.scale = scale;
            this.offset = offset;
        }
    }
}
