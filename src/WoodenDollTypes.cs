using System.Collections.Generic;

/// <summary>
/// Wooden doll states. Init is where a new doll starts, before OnReset or Start set another.
/// </summary>
public enum WoodenDollState
{
	WoodenDollState_Init,
	WoodenDollState_UnKnown,
	WoodenDollState_Idle,
	WoodenDollState_Move,
	WoodenDollState_Attack,
	WoodenDollState_Faint,
	WoodenDollState_Sleep,
	WoodenDollState_Awake,
	WoodenDollState_Dead
}

public enum eWoodenDollMoveType
{
	WoodenDollMove_Horizen,
	WoodenDollMove_Vertical
}

/// <summary>
/// Axis of one room change of the heroine, replayed by the dolls.
/// </summary>
public enum AnnMoveType
{
	AnnMove_Horizen,
	AnnMove_Vertical
}

/// <summary>
/// One queued doll move: the axis, the step (-1 or +1) and the room it goes to.
/// </summary>
public class WoodenDollMoveEntry
{
	public eWoodenDollMoveType MoveType { get; set; }
	public int MoveDistance { get; set; }
	public Room NextRoom { get; set; }
}

/// <summary>
/// First in, first out. Pop on an empty queue gives default (null), which ends the callers' loops.
/// </summary>
public class DollMoveQueue<T>
{
	Queue<T> queue = new Queue<T>();

	public int Count { get { return queue.Count; } }

	public void Push(T item)
	{
		queue.Enqueue(item);
	}

	public T Pop()
	{
		return queue.Count > 0 ? queue.Dequeue() : default(T);
	}

	public void Clear()
	{
		queue.Clear();
	}
}
