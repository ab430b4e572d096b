/*
 * Accepts discarded products for the head waiter, registering as a product consumer on Start and
 * unregistering on destroy if the head waiter still exists. CanTakeProduct accepts any spoiled
 * product, and a removable ordered product only while isDropped is set, and it clears isDropped on
 * every call. Each transfer gets a new target object that reports the product to level analytics
 * and plays the open animation unless it is already running; on completion it sends two
 * notifications and a throw sound.
 */
using Core;
using Game.Audio;
using Game.Kitchen.Core;
using Game.Kitchen.Products;
using Game.Levels;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game.Kitchen.Utensils
{
    public class TrashBin : BaseGameEntity, IProductConsumer, IAnalyticable
    {
        private SkeletonAnimation skeletonAnimator;
        
        [Spine.Unity.SpineAnimation] [Tooltip("Specifies the animation name which should be played when something will be thrown")]
        public string trashAnimationName = "open";

        /// <summary>
        /// isPlayed blocks restarting the open animation until its track entry completes.
        /// </summary>
        private bool isPlayed = false;
        private bool isDropped = false;

        public ILevelAnalyticsBehavior levelAnalyticsBehavior;
        
        public bool CanTakeProduct(IProduct product)
        {
            if ((isDropped && product is OrderedProduct orderedProduct && orderedProduct.isRemovable) || product is SpoiledProduct)
            {
                isDropped = false;
                return true;
            }

            isDropped = false;
            return false;
        }
        
        private class ProductTransferTarget : IProductTransferTarget
        {
            private TrashBin trashBin;

            public ProductTransferTarget(TrashBin trashBin)
            {
                this.trashBin = trashBin;
            }
            
            public Vector3 position => trashBin.transform.position;

            public Vector3 scale => trashBin.transform.localScale;

            public void OnProductTransferCompleted()
            {
                trashBin.Notify("PRODUCT_REMOVED");
                trashBin.Notify("PRODUCT_IN_TRASH");
                Singleton<KitchenSoundController>.main.PlayOneShot(SoundPlayKeys.TROW_SOMETHING, PlaySoundMode.CanBePaused);
            }

            public void OnProductTransferStarted(IProduct product)
            {
                // levelAnalyticsBehavior must be set through SetLevelAnalyticsBehaviour before any
                // transfer, as it is used without a check.
                trashBin.levelAnalyticsBehavior.CheckRemovedProduct(product);

                if (!trashBin.isPlayed)
                {
                    // The skeleton object is reactivated if hidden so the animation can play.
                    if (!trashBin.skeletonAnimator.gameObject.activeSelf)
                    {
                        trashBin.skeletonAnimator.gameObject.SetActive(true);
                    }

                    var trackEntry =
                        trashBin.skeletonAnimator.state.SetAnimation(0, trashBin.trashAnimationName, false);

                    // Clears isPlayed when the non-looping open clip finishes, letting the next
                    // throw replay it.
                    trackEntry.Complete += entry => { trashBin.isPlayed = false; };
                    
                    trashBin.skeletonAnimator.timeScale = 1;
                    // Advancing by one frame's delta applies the first pose immediately.
                    trashBin.skeletonAnimator.Update(Time.deltaTime);
                    
                    trashBin.isPlayed = true;
            
                }
            }
        }

        private void Awake()
        {
            skeletonAnimator = GetComponentInChildren<SkeletonAnimation>();
        }

        void Start()
        {
            Singleton<HeadWaiter>.main.RegisterProductConsumer(this);
        }

        private void OnDestroy()
        {
            if (Singleton<HeadWaiter>.main != null)
            {
                Singleton<HeadWaiter>.main.UnRegisterProductConsumer(this);
            }
        }

        public void SetLevelAnalyticsBehaviour(ILevelAnalyticsBehavior levelAnalyticsBehavior)
        {
            this.levelAnalyticsBehavior = levelAnalyticsBehavior;
        }
        
        public IProductTransferTarget GetTransferTarget()
        {
            return new ProductTransferTarget(this);
        }

        public int consumePriority => 0;
    }
}
