/*
 * Collects level analytics: removed products, useful tray and ingredient touches, product counts
 * done or failed, tips and visitor waiting time.
 */
using Game.Kitchen.Core;

namespace Game.Levels
{
    public interface ILevelAnalyticsBehavior
    {
        void CheckRemovedProduct (IProduct product);
        void AddTrayUsefulTouches ();
        void AddIngredientUsefulTouches ();
        void AddProducts (int productsAmount);
        void AddProductDone ();
        void AddProductsFailed (int productsAmount);
        void AddTips (int tipsAmount);
        void AddVisitorWaitingTime (float waitingTime);
    }
}
