/*
 * Child utensil combining distance sorting and touch handling, plus ready-product and clickable
 * flags.
 */
using Game.Kitchen.Input;

namespace Game.Kitchen.Utensils
{
    public interface IChildCoockingUtensil : ISortableByDistance, ITouchDownIteractive, ITochUpIteractive
    {
        bool HasReadyProduct { get; }
        bool IsClickable { get; }
    }
}
