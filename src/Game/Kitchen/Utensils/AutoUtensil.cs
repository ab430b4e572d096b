/*
 * Groups the AutoUtensilSlot children under one tappable collider. A touch-down is forwarded to
 * the first slot whose isEmpty flag is false, and ForceStopCooking moves every slot into its
 * waiting state.
 */
using Game.Kitchen.Input;
using UnityEngine;

namespace Game.Kitchen.Utensils {
        public class AutoUtensil : Utensil, ITouchDownIteractive {
                [SerializeField]
                private Collider2D tapCollider;
                private AutoUtensilSlot[] slots;

                protected virtual void Awake() {
                        // Slots are collected once, in hierarchy order. GetSlotAt indexes this
                        // array directly, so the index must be below the slot count.
                        slots = GetComponentsInChildren<AutoUtensilSlot>();
                        // == uses Unity's overloaded null check, so a destroyed or unassigned
                        // collider is replaced.
                        if (tapCollider == null) tapCollider = GetComponentInChildren<BoxCollider2D>();

                        // Needs a collider, either assigned or found among the children, because
                        // registration uses that collider's GameObject.
                        ActivityHandler.RegisterClickable(this, tapCollider.gameObject);
                }

                public AutoUtensilSlot GetSlotAt(int index) {
                        return slots[index];
                }

                public void HandleDown() {
                        // Only one slot is tapped per touch-down. With slots [empty, ready,
                        // ready], only slot 1 receives HandleSimpleTap.
                        for (int i = 0; i < slots.Length; ++i) {
                                if (!slots[i].isEmpty) {
                                        slots[i].HandleSimpleTap();
                                        return;
                                }
                        }
                }

                public void ForceStopCooking() {
                        foreach (AutoUtensilSlot slot in slots) {
                                // Setting false on every slot replaces each slot state with the
                                // wait state, which plays the full animation and hides the timer.
                                slot.isEmpty = false;
                        }
                }
        }
}
