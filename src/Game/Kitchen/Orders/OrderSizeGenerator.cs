/*
 * Prepares a pool of order sizes. Sizes are drawn from weights favouring the average number of
 * products per order, then nudged one at a time toward the product total within the order limits.
 * GetRandomOrderSize then hands them out in random order until hasOrders turns false.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Game.Kitchen.Orders;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Game.Kitchen.Orders {
    public class OrderSizeGenerator : IOrderSizeGenerator {
        public bool hasOrders { get { return ordersItemsNumbers.Count > 0; } }

        public OrderSizeGenerator(int numberOfOrders, int numberOfProducts, MinMax orderItems) {
            this.numberOfOrders = numberOfOrders;
            this.numberOfProducts = numberOfProducts;
            orderLimitation = orderItems;
            GenerateOrdersQueue();
        }

        private void GenerateOrdersQueue() {
            var numbersWeights = GetItemNumberWeights();
            ordersItemsNumbers = new List<int>(numberOfOrders);
            int sumOfItems = 0;
            for (int i = 0; i < numberOfOrders; i++) {
                ordersItemsNumbers.Add(OrderDistributorHelper.GetRandomNumberOfItems(numbersWeights));
                sumOfItems += ordersItemsNumbers[i];
            }
            EqualizeItemsInOrders(sumOfItems);
        }

        /// <summary>
        /// Samples without replacement; integer Random.Range excludes its upper bound.
        /// </summary>
        public int GetRandomOrderSize() {
            var indexInList = Random.Range(0, ordersItemsNumbers.Count);
            var result = ordersItemsNumbers[indexInList];
            ordersItemsNumbers.RemoveAt(indexInList);
            return result;
        }

        private void EqualizeItemsInOrders(int sumOfItems) {
            if (sumOfItems < numberOfProducts) {
                IncreaseItemsNumber(sumOfItems);
            } else if (sumOfItems > numberOfProducts) {
                DecreaseItemsNumber(sumOfItems);
            }
        }

        /// <summary>
        /// Each pass raises every order at the current minimum by one until the total is reached.
        /// For example, sizes 1, 3, 2 with target 8 become 2, 3, 2 and then 3, 3, 2. Once the
        /// minimum reaches the limit's Max, it warns and leaves the total short.
        /// </summary>
        private void IncreaseItemsNumber(int sumOfItems) {
            do {
                var minItemsValue = ordersItemsNumbers.Min();
                if (minItemsValue == orderLimitation.Max) {
                    Debug.LogWarning("CAN'T SET CORRECT NUMBET OF ITEMS IN ORDERS! Please check order distribution settings of level.");
                    return;
                }
                for (int i = 0; i < ordersItemsNumbers.Count && sumOfItems < numberOfProducts; i++) {
                    if (ordersItemsNumbers[i] == minItemsValue) {
                        ordersItemsNumbers[i]++;
                        sumOfItems++;
                    }
                }
            } while (sumOfItems < numberOfProducts);
        }

        /// <summary>
        /// Mirror image of the increase: lowers orders at the current maximum, and stops with a
        /// warning once that maximum equals the limit's Min.
        /// </summary>
        private void DecreaseItemsNumber(int sumOfItems) {
            do {
                var maxItemsValue = ordersItemsNumbers.Max();
                if (maxItemsValue == orderLimitation.Min) {
                    Debug.LogWarning("CAN'T SET CORRECT NUMBET OF ITEMS IN ORDERS! Please check order distribution settings of level.");
                    return;
                }
                for (int i = 0; i < ordersItemsNumbers.Count && sumOfItems > numberOfProducts; i++) {
                    if (ordersItemsNumbers[i] == maxItemsValue) {
                        ordersItemsNumbers[i]--;
                        sumOfItems--;
                    }
                }
            } while (sumOfItems > numberOfProducts);
        }

        /// <summary>
        /// Candidate sizes are 1 through Delta + 1, scored by distance from the average, and the
        /// first closest size wins ties. For example, 10 products over 4 orders average 2.5, so
        /// with Delta 2 the distances are 1.5, 0.5, 0.5.
        /// </summary>
        private float[] GetItemNumberWeights() {
            float averageCount = (float)numberOfProducts / numberOfOrders;
            var delta = new float[(int)orderLimitation.Delta + 1];
            float minDelta = 0;
            int indexOfMinDelta = 0;
            for (int i = 0; i < delta.Length; i++) {
                delta[i] = Mathf.Abs(averageCount - (i + 1));
                if (i == 0) {
                    minDelta = delta[i];
                } else if (delta[i] < minDelta) {
                    minDelta = delta[i];
                    indexOfMinDelta = i;
                }
            }
            return minDelta == 0 ? CalculateWeightsDeltaZero(indexOfMinDelta, delta.Length) : CalculateWeights(minDelta, delta);
        }

        /// <summary>
        /// Each weight is minDelta divided by that size's distance, then summed: 0.33, 1, 1 become
        /// 0.33, 1.33, 2.33, so sizes 1, 2, 3 come out about 1, 3 and 3 times in 7.
        /// </summary>
        private float[] CalculateWeights(float minDelta, float[] deltaWeights) {
            var itemsWeight = new float[deltaWeights.Length];
            for (int i = 0; i < itemsWeight.Length; i++) {
                itemsWeight[i] = minDelta / deltaWeights[i];
                if (i > 0) {
                    itemsWeight[i] += itemsWeight[i - 1];
                }
            }
            return itemsWeight;
        }

        /// <summary>
        /// An exact match gets weight 1 and the other sizes 0.25. When the match is the first or
        /// last size, the others get 0 instead, which makes that size certain. An average of 2 over
        /// three sizes gives 0.25, 1.25, 1.5 after summing.
        /// </summary>
        private float[] CalculateWeightsDeltaZero(int indexOfMinDelta, int lengthOfArray) {
            var itemsWeight = new float[lengthOfArray];
            var minWeight = (indexOfMinDelta == 0 || indexOfMinDelta == lengthOfArray - 1) ? 0 : 0.25f;
            for (int i = 0; i < itemsWeight.Length; i++) {
                itemsWeight[i] = i == indexOfMinDelta ? 1f : minWeight;
                if (i > 0) {
                    itemsWeight[i] += itemsWeight[i - 1];
                }
            }
            return itemsWeight;
        }

        private List<int> ordersItemsNumbers;
        private int numberOfOrders;
        private int numberOfProducts;
        private MinMax orderLimitation;
    }
}
