/*
 * Lays out utensils between BeginLayout and EndLayout calls.
 */
using Game.Kitchen;
using Game.Kitchen.Utensils;

namespace Game.Levels.Building
{
    public interface ITableLayout
    {
        void BeginLayout();
        void LocateUtensil(Utensil utensil);
        void EndLayout();
    }
}
