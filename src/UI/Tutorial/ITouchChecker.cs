/*
 * Contract reporting an integer count of touch-down events.
 */
namespace UI.Tutorial
{
	public interface ITouchChecker
	{
		int CountTouchDown();
	}
}
