/*
 * Builds a draw pool of order items for a level. The pool holds the settings' product count plus
 * one average order's worth extra, split across available products in proportion to their
 * configured weights. GetRandomProduct draws and removes random entries.
 * GetRandomProductsForChange takes replacements for an existing order's items from the same pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Kitchen.Orders {
    public class ProductsGenerator : IProductGenerator {
        private List<IOrderItem> listOfProducts;
        private int numberOfProducts;
        public IOrderItem[] availableProducts;
        private int[] productsQuantity;

        public ProductsGenerator(IOrderItem[] availableProducts, IOrderDistributionSettings distributionSettings) {
            // The extra count is the average order size rounded up; for example, 10 products over
            // 4 visitors adds 3, making a pool of 13.
            var additionalProductsChange = CalcAdditionalProductsForChangeOrders(distributionSettings);
            this.availableProducts = availableProducts;
            numberOfProducts = distributionSettings.numberOfProducts + additionalProductsChange;
            SetProductWeightsWithoutPrice(distributionSettings);
            StartGenerateProductsQueueWithWeights();
        }

        private int CalcAdditionalProductsForChangeOrders(IOrderDistributionSettings ds) =>
            Mathf.CeilToInt((float)ds.numberOfProducts / ds.numberOfVisitors);

        private void SetProductWeightsWithoutPrice(IOrderDistributionSettings distributionSettings) {
            // With no available products, logs the configured product ids to help trace the
            // mismatch.
            if (availableProducts.Length == 0) {
                 Debug.LogError("No available products, found productsIds = " + distributionSettings.productsId.Count);
                for(int i = 0;i < distributionSettings.productsId.Count; i ++) {
                    Debug.Log("productsId: " + distributionSettings.productsId[i]);
				}
            }

            var availableProductsWeight = new float[availableProducts.Length];
            for (int i = 0; i < availableProducts.Length; i++) {
                // Ids are matched digit by digit, skipping separators, so "090101" matches
                // "09_01_01"; products with no configured weight get 1.
                var productWeightIndex = distributionSettings.productsId.FindIndex(id =>
                        OrderDistributorHelper.IsEqualProductWeightId(id, availableProducts[i].productId));
                availableProductsWeight[i] = productWeightIndex != -1 ? distributionSettings.productWeights[productWeightIndex] : 1f;
            }

            float totalWeight = availableProductsWeight.Sum();
            int productsCountSum = 0;
            productsQuantity = new int[availableProducts.Length];
            // Each share is rounded to the nearest integer and the last product takes the
            // remainder, so quantities sum exactly to the pool size. Example: weights 2, 1, 1 over
            // 13 give 7, 3 and 3.
            for (int i = 0; i < availableProducts.Length - 1; i++) {
                productsQuantity[i] = (int)((availableProductsWeight[i] / totalWeight) * numberOfProducts + 0.5f);
                productsCountSum += productsQuantity[i];
            }
            productsQuantity[productsQuantity.Length - 1] = numberOfProducts - productsCountSum;
        }

        /// <summary>
        /// Entries are stored grouped by product; randomness comes only from the draw.
        /// </summary>
        private void StartGenerateProductsQueueWithWeights() {
            listOfProducts = new List<IOrderItem>(numberOfProducts);
            for (int i = 0; i < productsQuantity.Length; i++) {
                for (int j = 0; j < productsQuantity[i]; j++) {
                    listOfProducts.Add(availableProducts[i]);
                }
            }
        }

        public IOrderItem GetRandomProduct() {
            var randomValue = Random.Range(0, listOfProducts.Count);
            var result = listOfProducts[randomValue];
            listOfProducts.RemoveAt(randomValue);
            return result;
        }

        /// <summary>
        /// For each current item, takes the first pool entry with a different product id and
        /// removes it; if every remaining entry matches, that slot stays null.
        /// </summary>
        public IOrderItem[] GetRandomProductsForChange(IOrderItem[] currentItems) {
            var result = new IOrderItem[currentItems.Length];
            for (int i = 0; i < result.Length; i++) {
                for (int j = 0; j < listOfProducts.Count; j++) {
                    if (listOfProducts[j].productId != currentItems[i].productId) {
                        result[i] = listOfProducts[j];
                        listOfProducts.RemoveAt(j);
                        break;
                    }
                }
            }
            return result;
        }
    }
}
