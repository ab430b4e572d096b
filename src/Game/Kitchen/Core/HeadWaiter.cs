/*
 * Routes ready products from registered sources to registered consumers. On each Update it first
 * reorders consumers by ascending consumePriority. It then walks the sources in registration order
 * and skips any whose GetReadyProduct returns null. A ready product goes to the first consumer
 * that accepts it, through that consumer's transfer target. A source whose product nobody accepts
 * is told so through CantConsumeProduct.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Game.Kitchen.Core {
    public class HeadWaiter : Singleton<HeadWaiter> {
        
        /// <summary>
        /// These are only the initial capacities of the lists; registering more entries grows them.
        /// </summary>
        private const int MAX_PRODUCT_SOURCES_ON_KITCHEN = 20;
        private const int MAX_CONSUMERS_ON_KITCHEN = 30;

        List<IProductSource> productSources = new List<IProductSource>(MAX_PRODUCT_SOURCES_ON_KITCHEN);
        List<IProductConsumer> consumers = new List<IProductConsumer>(MAX_CONSUMERS_ON_KITCHEN);

        void Update() {
            SortConsumersByPriority();
            DistributeProducts();
        }

        private void DistributeProducts() {
            for(int i = 0;i < productSources.Count;i ++) {
                var productSource = productSources[i];
                var product = productSource.GetReadyProduct();
                if(product == null) {
                    continue;
                }
                var consumerTransferTarget = GiveProductToFirstConsumer(product);
                if(consumerTransferTarget != null) {
                    productSource.TransferProductTo(consumerTransferTarget);
                    continue;
                }
                productSource.CantConsumeProduct();
            }
        }

        /// <summary>
        /// Stable insertion sort: an element moves left only past strictly greater priorities, so
        /// equal priorities keep registration order. Example: priorities 3, 1, 2 become 1, 3, 2
        /// after the second element, then 1, 2, 3.
        /// </summary>
        public void SortConsumersByPriority() {
            int n = consumers.Count;
            for(int i = 1; i < n; ++i) {
                var key = consumers[i];
                int j = i - 1;
                while(j >= 0 && consumers[j].consumePriority - key.consumePriority > 0) {
                    consumers[j + 1] = consumers[j];
                    j = j - 1;
                }
                consumers[j + 1] = key;
            }
        }

        /// <summary>
        /// Returns the transfer target of the earliest consumer in sorted order that accepts the
        /// product, or null when none does.
        /// </summary>
        IProductTransferTarget GiveProductToFirstConsumer(IProduct product) {
            for(int i = 0;i < consumers.Count;i ++) {
                if(consumers[i].CanTakeProduct(product)) {
                    return consumers[i].GetTransferTarget();
                }
            }
            return null;
        }

        /// <summary>
        /// Duplicate registrations are ignored, so a source is polled once per Update.
        /// </summary>
        public void RegisterProductSource(IProductSource productSource) {
            if(!productSources.Contains(productSource)) {
                productSources.Add(productSource);
            }
        }

        public void UnRegisterProductSource(IProductSource productSource) {
            productSources.Remove(productSource);
        }

        public void RegisterProductConsumer(IProductConsumer productConsumer) {
            if(!consumers.Contains(productConsumer)) {
                consumers.Add(productConsumer);
            }
        }
        public void UnRegisterProductConsumer(IProductConsumer productConsumer) {
            consumers.Remove(productConsumer);
        }

    }
}
