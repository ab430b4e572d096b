/*
 * Spawn point a visitor occupies: it tracks whether it is free, shows mood, order bubble, items,
 * wait timer, likes and money, and maps order item indexes to positions.
 */
using System;
using Game.Kitchen.Orders;
using UnityEngine;

namespace Game.Kitchen.Visitors.Spawning
{
    public interface ISpawnPoint {

        /// <summary>
        /// Settable, so callers mark the point taken or released themselves.
        /// </summary>
        bool    free { get; set; }

        void SetVisitorMood(VisitorMood mood);
        void ShowOrder(Order order);

        Vector3 position { get; }
        string NamePoint { get; }

        void ShowOrderBubble(Visitor visitor);

        void MakeLikeIconVisible(bool isNeedShowLikeIcon);

        void AnimateBubble();
        /// <summary>
        /// Fills the wait timer from the time and fraction left.
        /// </summary>
        void FillTimer(float timeLeftToEnd, float percentLeftToEnd);

        /// <summary>
        /// Index is the ordered item's index, the same one FadeOrderItem and HideOrderItem take.
        /// </summary>
        Vector3 GetPositionOfItem(int orderedItemIndex);

        void FadeOrderItem(int orderedItemIndex);

        void HideOrderBubble();

        void HideOrderItem(int itemIndex, int comboLevel, Action onWaitSecondAnimation);

        void ShowLikeAnimation(Action onWaitSecondAnimation);

        int ProductTaken();
        void ShowMoney(int count);
        void HideMoney();
    }
}
