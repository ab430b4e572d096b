/*
 * A cooking utensil nested under a CompositCookingUtensil that takes its timings from that parent.
 * cookingTime is the parent's value scaled by cookingTimeFactor, and spoiledTime is the parent's
 * value unchanged. Editor helpers fill its transitions from the parent's raw products or from an
 * IndependentCookingUtensil on the same object. GetSqrDistance and GetHalfSqrSizeTap let a caller
 * measure a touch against the tap area in squared units.
 */
using Game.Kitchen.Input;
using UnityEngine;
using System.Linq;
using Core;
using System;
using Game.Audio;


namespace Game.Kitchen.Utensils {
        [RequireComponent(typeof(CookingUtensilSound))]
        public class ChildCookingUtensil : CookingUtensil, IChildCoockingUtensil {
                /// <summary>
                /// Copied into orderNumber in Awake.
                /// </summary>
                [Tooltip("Used to specify the order at which products should be added to the utensil.")]
                public int consumeOrder;

                [Range(0.0f, 1.0f)]
                [SerializeField]
                [Tooltip("during of addition cooking animation")]
                private float finishRawAnimationDuration = 0.5f;

                /// <summary>
                /// Creates one transition per parent raw product, matched by index. Without a
                /// parent, existing transitions are left as they are.
                /// </summary>
                private void Reset() {
                        CompositCookingUtensil parent = gameObject.GetComponentInParent<CompositCookingUtensil>();
                        if (parent == null) {
                                return;
                        }
                        transitions = new CookingTransition[parent.rawProducts.Length];
                        for (int i = 0; i < transitions.Length; i++) {
                                transitions[i] = new CookingTransition() {
                                        rawProduct = parent.rawProducts[i]
                                };
                        }
                }

                [ContextMenu("Find old")]
                void FindOldIndepended() {
                        IndependentCookingUtensil independent = GetComponent<IndependentCookingUtensil>();
                        if (independent == null) {
                                return;
                        }

                        // Copies each transition through the CookingTransition copy constructor.
                        // Nothing changes if no IndependentCookingUtensil is present.
                        transitions = independent.transitions.Select((o) => {
                                return new CookingTransition(o);
                        }).ToArray();
                }

                private CompositCookingUtensil parent;

                protected override void Awake() {
                        base.Awake();

                        // cookingTime and spoiledTime read this parent, so they depend on Awake
                        // having run and on a parent being found.
                        parent = GetComponentInParent<CompositCookingUtensil>();
                        orderNumber = consumeOrder;
                }

                public override float cookingTime {
                        // For example, a parent cookingTime of 10 with a factor of 1.5 gives 15.
                        get { return parent.cookingTime * cookingTimeFactor; }
                }

                public override float spoiledTime {
                        get { return parent.spoiledTime; }
                }

                protected override float additionDuration {
                        get { return finishRawAnimationDuration; }
                }

                public float GetSqrDistance(Vector3 touchPoint) {
                        // The touch is moved onto the tap area's plane, and the distance uses only
                        // x and y. A touch inside the bounds returns 0.
                        touchPoint.z = tapArea.transform.position.z;
                        closetPoint = tapArea.bounds.ClosestPoint(touchPoint);
                        return Vector2.SqrMagnitude(new Vector2(touchPoint.x - closetPoint.x, touchPoint.y - closetPoint.y));
                }

                public float GetHalfSqrSizeTap() {
                        // Uses the larger extent, so extents of 0.5 by 0.3 give 0.25. This makes
                        // it comparable with GetSqrDistance.
                        float halfSize = Mathf.Max(tapArea.bounds.extents.x, tapArea.bounds.extents.y);

                        return halfSize*halfSize;
                }

                private Vector3 closetPoint;

                private void OnDrawGizmos() {}
        }
}
