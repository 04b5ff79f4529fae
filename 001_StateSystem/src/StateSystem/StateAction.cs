/*
 * Names three state transitions: Change, Push and Pop.
 */
namespace StateSystem
{
	public enum StateAction
	{
		Change,
		Push,
		Pop
	}
}
