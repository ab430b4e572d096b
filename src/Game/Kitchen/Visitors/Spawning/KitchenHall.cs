/*
 * Keeps track of the visitors currently in the kitchen and gives each new one an order from an
 * OrderDistributor. That distributor is built once from the level's weights, visitor and product
 * counts, and fixed orders. AddVisitor activates a visitor, marks its spawn point taken, places it
 * at the entrance, and listens for it leaving. On leaving, the visitor is hidden and removed from
 * the list. The left and right edges of the listed visitors let the enter selector see whether an
 * entrance is blocked.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using Core.Data.Levels;
using Game.Data.Levels;
using Game.Kitchen.Orders;

namespace Game.Kitchen.Visitors.Spawning
{
    public class KitchenHall : IKitchenHall, IKitchenVisitorsCounter, ISpawnedVisitorsSet
    {
        /// <summary>
        /// Used only as the initial list capacity.
        /// </summary>
        private const int MAX_VISITORS_AT_ONCE = 4;

        private readonly List<Visitor> visitorsAtKitchen = new List<Visitor>(MAX_VISITORS_AT_ONCE);
        private OrderDistributor orderDistributor;
        
        private IOrderDistributionSettings ds;

        public KitchenHall(IDLevel leveldata, DWeights weights, DLevelQueue waveSettings, MinMax orderLimit)
        {
            // Distribution settings built from the weights, the wave's total visitor count, the
            // level's product count and the fixed orders.
            ds = new OrderDistributionSettings(
                weights,
                waveSettings.WaveSettings.TotalVisitors,
                leveldata.ProductsCount, waveSettings.FixedOrders);
            // Must come after ds is assigned, because CreateOrderDistributor reads its visitor and
            // product counts.
            CreateOrderDistributor(waveSettings.FixedOrders, orderLimit);
        }

        private void CreateOrderDistributor(string[] levelFixedOrders, MinMax orderlimit)
        {
            OrderAlgorithmRepository orderAlgorithmRepository = new OrderAlgorithmRepository();
            KitchenScanner kscanner = new KitchenScanner();
            OrderFabric orderfabric = new OrderFabric();

            IOrderItem[] availableProducts = kscanner.ScanForAvailableProducts();

            // When the level lists fixed orders, a fixed-orders algorithm is added before the
            // others.
            if (levelFixedOrders != null && levelFixedOrders.Length > 0)
                orderAlgorithmRepository.AddAlgorithm(new FixedOrdersAlgorithm(levelFixedOrders, availableProducts, orderfabric));

            // When both counts are positive, 1000 random-order algorithms are added. Otherwise,
            // 1000 fixed-order algorithms are added over the same fixed list.
            if(ds.numberOfVisitors>0 && ds.numberOfProducts>0)
                for (int i = 0; i < 1000; i++)
                    orderAlgorithmRepository.AddAlgorithm(new FiniteRandomOrdersAlgorithm(ds, availableProducts, orderfabric,orderlimit));
else
      for (int i = 0; i < 1000; i++)
                    orderAlgorithmRepository.AddAlgorithm(new FixedOrdersAlgorithm(levelFixedOrders, availableProducts, orderfabric));


            orderDistributor = new OrderDistributor(orderAlgorithmRepository);
        }


        public void AddVisitor(
            IVisitor visitor,
            float     entrancePosition,
            ISpawnPoint spawnPoint,
            KitchenEntrance enterance)
        {
            Visitor visitorImplementation   = visitor as Visitor;

            visitorImplementation.gameObject.SetActive(true);

            // Marking the point taken before placement makes spawn point selectors skip it for
            // later visitors.
            spawnPoint.free                 = false;
            visitorImplementation.SetOrder(orderDistributor.GetOrder() as Order);

            float spawnYPosition            = spawnPoint.position.y;
            // x comes from the entrance position and y from the spawn point, so the visitor
            // appears at the entrance at its spawn point's height.
            visitorImplementation.transform.position = new Vector3(entrancePosition, spawnYPosition);
            
            visitorsAtKitchen.Add(visitorImplementation);
   
            // Counts every visitor ever added and, unlike totalVisitors, is never lowered when a
            // visitor leaves.
            kitchenVisitorsTotal++;

            visitorImplementation.OnVisitorLeftKitchen += OnVisitorLeftKitchen;
            visitorImplementation.SetSpawnPoint(spawnPoint, enterance);
        }

        private void OnVisitorLeftKitchen(IVisitor visitor)
        {
            Visitor visitorImplementation = visitor as Visitor;
            
            visitorImplementation.gameObject.SetActive(false);
            // Removing from the list shifts later indices down, so indices passed to the edge
            // getters refer to the current list only.
            visitorsAtKitchen.Remove(visitorImplementation);
            
            visitorImplementation.OnVisitorLeftKitchen -= OnVisitorLeftKitchen;
        }

        public int totalVisitors => visitorsAtKitchen.Count;
        public int kitchenVisitorsTotal { get; private set; } = 0;

        public float GetVisitorRightEdge(int visitorIndex)
        {
            // The edge is x plus half the width. For example, x 2 with width 3.83 gives a right
            // edge of 3.915. The index must be below totalVisitors.
            return visitorsAtKitchen[visitorIndex].transform.position.x + 0.5f * visitorsAtKitchen[visitorIndex].width;
        }

        public float GetVisitorLeftEdge(int visitorIndex)
        {
            return visitorsAtKitchen[visitorIndex].transform.position.x - 0.5f * visitorsAtKitchen[visitorIndex].width;
        }
    }
}
