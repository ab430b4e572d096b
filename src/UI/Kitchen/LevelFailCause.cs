/*
 * Names the four reasons a kitchen level can fail.
 */
namespace UI.Kitchen
{
	public enum LevelFailCause
	{
		GoalFailed,
		SpoiledProduct,
		RemovedProduct,
		DissapointedVisitor
	}
}
