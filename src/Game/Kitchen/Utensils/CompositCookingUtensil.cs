/*
 * Splits one tap area among several child cooking slots and sends each pointer event to the best
 * slot. A tap handler forwards pointer down and up here, and the event's world position is ranked
 * against the slots by squared distance. Only slots within a threshold count, and of the two
 * nearest, a slot with a ready product is preferred over one that is merely clickable.
 * Pointer-down feeds that slot's tap counter and press handler. Pointer-up reports either a double
 * tap or a simple tap to the slot, and a handled tap resets every counter. The tap counter array
 * runs parallel to the slot array, so the two share indices.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
using System;
using static Game.Kitchen.Input.ActivityHandler;
using Core;
using Game.Kitchen.Utensils.Animations;
using Game.Kitchen.Core;
using Game.Kitchen.Products;


namespace Game.Kitchen.Utensils
{
    public class CompositCookingUtensil : Utensil
    {
        [Tooltip("Specifies the raw product (ingredient) which can be cooked on a utensil instance.")]
        public Ingredient[] rawProducts;

        /// <summary>
        /// Specifies script for catch tap
        /// </summary>
        [SerializeField, ReadOnly]
        [Tooltip("Specifies script for catch tap")]
        private CompositUtensilTapHandler tapHandler;
        /// <summary>
        /// Child slots. Their order defines the indices used by the tap counters and by the sorting
        /// helper.
        /// </summary>
        [SerializeField] private ChildCookingUtensil[] slots;

        public float spoiledTime { get; private set; }

        /// <summary>
        /// Copies the spoiled time from the upgrade data, then lets the base class apply the rest
        /// of it.
        /// </summary>
        public override void AplyGradeData(Upgrades.Data.DUpgrade byId)
        {
            spoiledTime = byId.spoiledTime;
            base.AplyGradeData(byId);
        }

        /// <summary>
        /// Ranks slots by squared distance to a touch and keeps the two nearest ones that fall
        /// within the threshold.
        /// </summary>
        private class SortChildCookUtensils
        {
            public struct NearestChildIndex
            {
                public int FirstNearest, SecondNearest;
            }
            private NearestChildIndex nearest;
            /// <summary>
            /// Keys are squared distances, so Values come out nearest first; the comparer lets two
            /// slots at the same distance coexist.
            /// </summary>
            private SortedList<float, int> sortedList = new SortedList<float, int>(new DuplicateKeyComparer<float>());
            /// <summary>
            /// Min distance between child utesil and touch position
            /// </summary>
            [SerializeField, ReadOnly]
            [Tooltip("Min distance between child utesil and touch position")]
            private float minDistance = 0.2f;
            ISortableByDistance[] slots = new ISortableByDistance[0];

            /// <summary>
            /// Sets the threshold to the smallest half squared tap size among all slots, so tap
            /// sizes of 0.3 and 0.5 give every slot a threshold of 0.3.
            /// </summary>
            public void Init(ISortableByDistance[] childCookingUtensils)
            {
                slots = childCookingUtensils;
                var halfSquaerSizeTap = slots.Select(o => o.GetHalfSqrSizeTap()).ToArray();
                minDistance = Mathf.Min(halfSquaerSizeTap);
            }

            public NearestChildIndex SortByTouch(Vector3 touch)
            {
                // The list is reused for every touch, so earlier results are cleared first.
                sortedList.Clear();
                for (int i = 0; i < slots.Length; i++)
                {
                    var sqrDist = slots[i].GetSqrDistance(touch);
                    // The squared distance is compared straight to the threshold. A farther slot
                    // is ignored, and -1 marks a missing first or second entry.
                    if (sqrDist <= minDistance)
                        sortedList.Add(sqrDist, i);
                }
                nearest.FirstNearest = sortedList.Count > 0 ? sortedList.Values[0] : -1;
                nearest.SecondNearest = sortedList.Count > 1 ? sortedList.Values[1] : -1;
                return nearest;
            }

            /// <summary>
            /// Never returns 0, so equal keys sort after existing ones and SortedList.Add does not
            /// throw on duplicates. Lookups by key can then never match; only Add, Clear and Values
            /// are used here.
            /// </summary>
            public class DuplicateKeyComparer<TKey> : IComparer<TKey> where TKey : IComparable
            {
                #region IComparer<TKey> Members

                public int Compare(TKey x, TKey y)
                {
                    int result = x.CompareTo(y);

                    if (result == 0)
                        return 1;
                    else
                        return result;
                }

                #endregion
            }
        }

        /// <summary>
        /// Prefers a ready product, then the first slot if it is clickable, then the second.
        /// Example: if the first slot is raw but clickable and the second is cooked, the second is
        /// returned; if neither is ready and only the second is clickable, the second is returned.
        /// Returns -1 when no slot is near or none qualifies.
        /// </summary>
        private int FindSuitableUtensilIndex(SortChildCookUtensils.NearestChildIndex nearestUtensilsIndex)
        {
            var clickableIndex = -1;
            var onlyCoockProductIndex = -1;
            if (nearestUtensilsIndex.FirstNearest > -1)
            {
                clickableIndex = nearestUtensilsIndex.FirstNearest;
                if (slots[clickableIndex].HasReadyProduct)
                    return clickableIndex;

                if (slots[clickableIndex].IsClickable)
                    onlyCoockProductIndex = clickableIndex;

                if (nearestUtensilsIndex.SecondNearest > -1)
                {
                    clickableIndex = nearestUtensilsIndex.SecondNearest;
                    if (slots[clickableIndex].HasReadyProduct)
                        return clickableIndex;
                    if (onlyCoockProductIndex > -1)
                        return onlyCoockProductIndex;

                    if (slots[clickableIndex].IsClickable)
                        return clickableIndex;
                }
                return onlyCoockProductIndex;
            }
            return -1;
        }

        private TapCounter[] tapCounters;
        private SortChildCookUtensils sortingHelper;

        /// <summary>
        /// Builds one tap counter per slot and links the tap handler back to this utensil so it can
        /// forward pointer events.
        /// </summary>
        private void Awake()
        {
            sortingHelper = new SortChildCookUtensils();
            tapCounters = slots.Select(o => new TapCounter()).ToArray();
            tapHandler.utenil = this;
        }

        private void Start()
        {
            // Copies the slots one by one into an interface-typed array for the helper, which also
            // takes its threshold from them.
            ISortableByDistance[] childs = new ISortableByDistance[this.slots.Length];
            for (int i = 0; i < this.slots.Length; i++)
            {
                childs[i] = this.slots[i];
            }
            sortingHelper.Init(childs);
        }

        private Vector3 touchPoint;

        /// <summary>
        /// Down and up each pick their slot from their own touch position, so a release over
        /// another slot goes to that slot.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            touchPoint = eventData.pointerCurrentRaycast.worldPosition;
            var sortByTouch = sortingHelper.SortByTouch(touchPoint);
            var nearestSlotIndex = FindSuitableUtensilIndex(sortByTouch);
            if (nearestSlotIndex > -1)
                DoPointerDownAt(nearestSlotIndex);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            var currentTouch = eventData.pointerCurrentRaycast.worldPosition;
            var sortByTouch = sortingHelper.SortByTouch(currentTouch);
            var nearestSlotIndex = FindSuitableUtensilIndex(sortByTouch);
            if (nearestSlotIndex > -1)
                DoPointerUpAt(nearestSlotIndex);
        }

        private void DoPointerDownAt(int nearestSlotIndex)
        {
            tapCounters[nearestSlotIndex].OnPointerDown();
            this.slots[nearestSlotIndex].HandleDown();
        }

        private void DoPointerUpAt(int nearestSlotIndex)
        {
            var currentCounter = tapCounters[nearestSlotIndex];
            var currentSlot = this.slots[nearestSlotIndex];
            // A double tap goes to the slot's double tap handler and always resets the counters.
            // Otherwise the counters are reset only when the slot reports the simple tap as
            // handled.
            if (currentCounter.CheckIsDouble())
            {
                currentSlot.HandleDoubleTap();
                DropTaches();
            }
            else if (currentSlot.HandleSimpleTap())
                DropTaches();
        }

        /// <summary>
        /// Resets every slot's counter, not just the tapped one, so tap counting starts over
        /// everywhere.
        /// </summary>
        private void DropTaches()
        {
            for (int i = 0; i < tapCounters.Length; i++)
            {
                tapCounters[i].DropTouches();
            }
        }

        private void OnDrawGizmos()
        {
        }
    }
}
