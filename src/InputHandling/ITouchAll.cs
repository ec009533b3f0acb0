/*
 * Interfaces for touch callbacks: a handler takes one event each, or the combined ITouch (start,
 * move, end) or ITouchAll (all five), all receiving the Touch involved.
 */
namespace InputHandling
{
	public interface ITouchAll : ITouch, ITouchLong, ITouchDouble
	{
	}

	public interface ITouch : ITouchStart, ITouchMove, ITouchEnd
	{
	}

	public interface ITouchStart
	{
		void TouchStart(Touch touch);
	}

	public interface ITouchMove
	{
		void TouchMove(Touch touch);
	}

	public interface ITouchEnd
	{
		void TouchEnd(Touch touch);
	}

	public interface ITouchLong
	{
		void LongTouch(Touch touch);
	}

	public interface ITouchDouble
	{
		void DoubleTouch(Touch touch);
	}

}
