/*
 * Fails the level on the "VISITOR_DISSAPOINTED" event. When the game is prolonged, it resumes
 * through the base class and then resets the waiting state of every Visitor found in the scene.
 */
using Core.Utils;
using Game.Kitchen.Visitors;
using UI.Kitchen;
using UnityEngine;

namespace Game.Levels
{
public class DissapointedLevelCondition : LevelCondition
{
    public override string conditionEvent => "VISITOR_DISSAPOINTED";
    public override string boosterHeaderId => "DISSAPOINTED_BOOSTER_HEADER";
    public override string AnalyticsFailString => "Visitor left dissapointed.";
    public override LevelFailCause failCause => LevelFailCause.DissapointedVisitor;
    protected override string appearanceEvent => "DISSAPOINTED_CONDITION";

    public override void ProlongGame()
    {
        base.ProlongGame();
        // Unity's FindObjectsOfType returns only active loaded objects, so inactive visitors keep
        // their waiting state.
        var visitors = Object.FindObjectsOfType<Visitor>();
        foreach (Visitor visitor in visitors)
        {
            visitor.ResetWaitingState();
        }
    }
}
}
