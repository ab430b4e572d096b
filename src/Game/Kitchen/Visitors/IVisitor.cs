/*
 * Visitor raises a leave event carrying itself, checks its order for a product, and accepts
 * analytics behaviour.
 */
using System;
using Game.Kitchen.Core;
using Game.Levels;

namespace Game.Kitchen.Visitors
{
    public interface IVisitor
    {
        event Action<IVisitor>  OnVisitorLeftKitchen;
        bool                    HasProductInOrder(IProduct product);
        void                    SetAnalyticsBehavior(ILevelAnalyticsBehavior levelAnalyticsBehavior);
    }
}
