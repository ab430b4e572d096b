/*
 * Task condition kinds; Stars is the only one.
 */
namespace Game.Tasks.Data
{
	public enum TaskConditionType 
	{
		Stars
	}

}
