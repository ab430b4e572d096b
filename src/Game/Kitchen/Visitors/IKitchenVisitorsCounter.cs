/*
 * Reports the total number of visitors for a kitchen.
 */
namespace Game.Kitchen.Visitors
{
    public interface IKitchenVisitorsCounter
    {
        int kitchenVisitorsTotal { get; }
    }
}
