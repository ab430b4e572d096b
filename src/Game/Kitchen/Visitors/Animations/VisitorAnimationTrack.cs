/*
 * Stores one node of the visitor animation graph: an animation, a name, and outgoing edges keyed
 * by VisitorAnimationSet. MoveTo follows one edge.
 */
using System.Collections.Generic;
using Game.Kitchen.Input;
using JetBrains.Annotations;

namespace Game.Kitchen.Visitors.Animations {
        public class VisitorAnimationTrack {
                public IDynamicVisitorAnimation animation { get; private set; }
                public string NameTrack { get; private set; }

                private Dictionary<VisitorAnimationSet, VisitorAnimationTrack> transitions = new Dictionary<VisitorAnimationSet, VisitorAnimationTrack>();

                /// <summary>
                /// Leaves animation and NameTrack null.
                /// </summary>
                public VisitorAnimationTrack() {}

                public VisitorAnimationTrack(IDynamicVisitorAnimation animation, string nameTrack) {
                        this.animation = animation;
                        NameTrack = nameTrack;
                }

                public void AddTransition(VisitorAnimationSet animationSet, VisitorAnimationTrack track) {
                        // Dictionary.Add throws if the set already has an edge, so each set maps
                        // to one target.
                        transitions.Add(animationSet, track);
                }

                [CanBeNull]
                public VisitorAnimationTrack MoveTo(VisitorAnimationSet animationSet) {
                        if (transitions.ContainsKey(animationSet)) {
                                return transitions[animationSet];
                        }

                        return null;
                }
        }
}
