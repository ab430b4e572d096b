/*
 * Names the visitor animation sets, from entering through the two leaving kinds.
 */
namespace Game.Kitchen.Visitors.Animations
{
    public enum VisitorAnimationSet
    {
        Entering,
        Happy,
        Warried,
        Angry,
        Thanks,
        Satisfied,
        Leaving,
        AngryLeaving
    }
}
