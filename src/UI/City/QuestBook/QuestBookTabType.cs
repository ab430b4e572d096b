/*
 * Names the four tabs of the quest book.
 */
namespace UI.City.QuestBook
{
	public enum QuestBookTabType
	{
		Tasks,
		Upgrades,
		DailyTasks,
		Mail
	}
}
