using UnityEngine;
using UnityEngine.Purchasing;

namespace Core
{
    //данные для отображения на персонифицированной кнопке. Каждый магаз использует свои данные
    public class InappUISettings
    {
        public string itemAmountString;
        public string price;
        public Sprite icon;

        /// <summary>
        /// The amount is stored as text for display. The price is kept as the formatted string
        /// passed in.
        /// </summary>
        public InappUISettings(int itemAmount, string price, Sprite icon)
        {
            itemAmountString = itemAmount.ToString();
            this.price = price;
            this.icon = icon;
        }
    }

}
