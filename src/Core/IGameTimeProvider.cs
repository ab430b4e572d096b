/*
 * Exposes a game duration as a float through one read-only property.
 */
namespace Core
{
	public interface IGameTimeProvider
	{
		float gameDuration { get; }
	}
}
