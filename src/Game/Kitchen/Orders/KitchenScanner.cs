using System.Collections.Generic;
using System.Linq;
using Game.Kitchen.Products;
using Game.Kitchen.Utensils;
using UnityEngine;

namespace Game.Kitchen.Orders {
    /// <summary>
    /// Представляет абстракцию, которая сканирует все полезные объекты кухни и позволяет анализировать
    /// возможные в данный момент на кухне продукты и анимации для заказов
    /// </summary>
    public class KitchenScanner {

        /// <summary>
        /// Every array is filled once by the constructor, so utensils added to the scene after
        /// construction are never seen by any scan.
        /// </summary>
        private AutoUtensil[] autoUtensils;
        private IngredientBowl[] bowls;
        private Tray[] trays;
        private Multivariate[] multivariates;

        public KitchenScanner() {
            // The search runs over all loaded active objects and is costly, which is why it
            // happens once here and not on each scan.
            autoUtensils = Object.FindObjectsOfType<AutoUtensil>();
            bowls = Object.FindObjectsOfType<IngredientBowl>();
            trays = Object.FindObjectsOfType<Tray>();
            multivariates = Object.FindObjectsOfType<Multivariate>();
        }

        /// <summary>
        /// Рекурсивно добавляет возможные в данный момент на кухне заказы к списку
        /// </summary>
        public IOrderItem[] ScanForAvailableProducts() {
            // Bowl-derived products come first; auto and multivariate products are appended only
            // when their id is not already present, so the first price found for an id is the one
            // that sticks.
            var complexProductOrders = GetComplexProducts();
            AddAutoUtensilsProducts(complexProductOrders);
            AddMultivariateProducts(complexProductOrders);
            return complexProductOrders.ToArray();
        }

        public OrderItemAnimationSettings[] ScanForAvailableAnimations() {
            var animationsList = new LinkedList<OrderItemAnimationSettings>();

            // for base products 
            foreach (var tray in trays) {
                var trayAnimation = tray.GetAnimationRenderer();
                // Animations are deduplicated with EqualsTo, so two trays that share a renderer
                // yield a single entry.
                if (animationsList.All(a => !a.animation.EqualsTo(trayAnimation))) {
                    animationsList.AddLast(new OrderItemAnimationSettings(trayAnimation));
                }
            }
            
            // for auto products
            foreach (var utensil in autoUtensils) {
                // Only slot 0 is read, so each utensil must have at least one slot and its slots
                // are assumed to share one animation.
                var slotAnimation = utensil.GetSlotAt(0).GetAnimationRenderer();
                if (animationsList.All(a => !a.animation.EqualsTo(slotAnimation))) {
                    animationsList.AddLast(new OrderItemAnimationSettings(slotAnimation));
                }
            }
            
            // for multivariate products
            foreach (var multivariate in multivariates) {
                var slotAnimation = multivariate.GetSlotAt(0).GetAnimationRenderer();
                if (animationsList.All(a => !a.animation.EqualsTo(slotAnimation))) {
                    animationsList.AddLast(new OrderItemAnimationSettings(slotAnimation));
                }
            }
            return animationsList.ToArray();
        }
        
        /// <summary>
        /// Добавляет связанные со сложными продуктами заказы
        /// </summary>
        private LinkedList<IOrderItem> GetComplexProducts() {
            var orders = new LinkedList<IOrderItem>();
            foreach (var bowl in bowls) {
                // Bowls without a product base add nothing themselves, but their ingredients can
                // still extend chains through the transitions in AddProduct.
                if (bowl.containsProductBase) {
                    AddProductsFrom(bowl, orders);
                }
            }
            return orders;
        }
        
        /// <summary>
        /// Адаптирует миску с ингредиентом, что бы преобразовать её в заказ
        /// </summary>
        private void AddProductsFrom(IngredientBowl bowl, LinkedList<IOrderItem> orders) {
            foreach (var tray in trays) {
                // Only the first base whose ingredient matches this bowl is taken from each tray,
                // but every tray is checked, so one bowl can start several chains.
                var transition = tray.posssibleProductBases.FirstOrDefault(t => t.ingredient == bowl.ingredient);
                if (transition != null) {
                    AddProduct(transition.resultProduct, bowl.productPrice, orders);
                }
            }
        }

        /// <summary>
        /// Добавляет цепочку заказов в список. Задача этой функции добавить заказ, потом все заказы в которые
        /// можно превратить этот заказ добавляя к нему ингредиент и так по рекурсии
        /// </summary>
        private void AddProduct(ComplexProduct product, int price, LinkedList<IOrderItem> orders) {
            // на случай если мы уже получаем ингредиент для продукта из другого блюда
            if (product.canBeOrdered && orders.All(i => i.productId != product.uniqueId)) {
                var orderItem = new OrderItem(product.uniqueId, product.animationName, price, product.productBubleScale, product.offset);
                orders.AddLast(orderItem);
            }
            // The recursion has no visited set, so a cycle in the transitions would never
            // terminate.
            foreach (var transition in product.transitions) {
                // Bowls match transition ingredients by uniqueId, whereas AddProductsFrom compares
                // ingredients by reference equality.
                var possibleBowl = bowls.FirstOrDefault(b => b.ingredient.uniqueId == transition.ingredient.uniqueId);
                if (possibleBowl != null) {
                    AddProduct(transition.resultProduct, price + possibleBowl.productPrice, orders);
                }
            }
        }

        /// <summary>
        /// Добавляет заказы со встроенных в кухню автоматов
        /// </summary>
        private void AddAutoUtensilsProducts(LinkedList<IOrderItem> orders) {
            foreach (var utensil in autoUtensils) {
                // Slot 0 defines the product and animation for the whole auto utensil.
                var slot = utensil.GetSlotAt(0);
                if (orders.All(o => o.productId != slot.product.uniqueId)) {
                    var orderItem = new OrderItem(slot.product.uniqueId, slot.productAnimationName, utensil.productPrice, slot.product.productBubleScale, slot.product.offset);
                    orders.AddLast(orderItem);
                }
            }
        }

        /// <summary>
        /// Добавляет заказы с мультиутварей
        /// </summary>
        private void AddMultivariateProducts(LinkedList<IOrderItem> orders) {
            foreach (var utensil in multivariates) {
                if (orders.All(o => o.productId != utensil.product.uniqueId)) {
                    // The animation name comes from slot 0 while the product comes from the
                    // utensil itself.
                    var orderItem = new OrderItem(utensil.product.uniqueId, utensil.GetSlotAt(0).productAnimationName, utensil.productPrice, utensil.product.productBubleScale, utensil.product.offset);
                    orders.AddLast(orderItem);
                }
            }
        }
    }
}
