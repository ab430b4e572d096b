using UnityEngine;

namespace Game.Kitchen.Orders {
    public static class OrderDistributorHelper {
        /// <summary>
        /// Метод сравнивает id из настроек продуктов с id собранным из объектов кухни.
        /// </summary>
        /// <param name="productWeightId">в виде "090101"</param>
        /// <param name="productId">в виде "09_01_01"</param>
        /// <returns>если продукт совпадает то true. Нужно для задания веса продукта.</returns>
        public static bool IsEqualProductWeightId(string productWeightId,string productId) {
            // Separators (non-digits) in productId are skipped, and every digit must match
            // productWeightId in order, with both strings fully consumed.
            for(int i = 0,j=0; j < productId.Length || i < productWeightId.Length;) {
                if(j >= productId.Length) {
                    return false;
                }
                if(!char.IsNumber(productId[j])) {
                    j++;
                    continue;
                }
                if(i >= productWeightId.Length || productWeightId[i] != productId[j]) {
                    return false;
                }
                i++;
                j++;
            }
            return true;
        }

        public static int GetRandomNumberOfItems(float[] itemsWeight) {
            // Takes cumulative weights and returns a 1-based count. The roll is scaled to four
            // decimals; last 2.0 gives an integer in [0,20000) over 10000.
            var rndValue = Random.Range(0, (int)(itemsWeight[itemsWeight.Length - 1] * 10000)) / 10000f;
            for (int i = 0; i < itemsWeight.Length; i++) {
                if (rndValue < itemsWeight[i]) {
                    return i + 1;
                }
            }
            // -1 is returned only if the roll is not below any weight, for example when every
            // weight is 0.
            return -1;
        }

        /// <summary>
        /// Takes cumulative weights and returns a 0-based index. The float Range is inclusive, so
        /// &lt;= lets the top value land on the last index.
        /// </summary>
        public static int GetRandomProductIndex(float[] productsWeights) {
            var rndValue = Random.Range(0, productsWeights[productsWeights.Length - 1]);
            for (int i = 0; i < productsWeights.Length; i++) {
                if (rndValue <= productsWeights[i]) {
                    return i;
                }
            }
            return -1;
        }
    }
}
