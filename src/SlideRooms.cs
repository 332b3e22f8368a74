using UnityEngine;

/// <summary>
/// One step of the slide-in: room number (1-based, row-major from the bottom row), the direction
/// string Room.InitRoomPosition takes ("U", "R", "D", "L") and the frames before the next step.
/// </summary>
public class SildeData
{
	public int roomNumber;
	public string slideDirection;
	public int waitFrame;
}

/// <summary>
/// The order in which the rooms of a stage slide into their cells when it starts.
/// </summary>
public class SlideRooms
{
	const int WAITFRAME = 3;	// 0.1 s between two rooms

	/// <summary>
	/// One entry per cell 1..w*h. arrangeType tells the pattern picked: 0 row by row, the rows
	/// coming in from the left and the right in turn; 1 column by column, from below and above in turn.
	/// </summary>
	public SildeData[] GetSlide(int w, int h, out int arrangeType)
	{
		arrangeType = Random.Range(0, 2);
		SildeData[] slide = new SildeData[w * h];
		for (int i = 0; i < slide.Length; i++)
		{
			SildeData s = new SildeData();
			int x = arrangeType == 0 ? i % w : i / h;
			int y = arrangeType == 0 ? i / w : i % h;
			s.roomNumber = y * w + x + 1;
			if (arrangeType == 0)
				s.slideDirection = y % 2 == 0 ? "R" : "L";
			else
				s.slideDirection = x % 2 == 0 ? "U" : "D";
			s.waitFrame = WAITFRAME;
			slide[i] = s;
		}
		return slide;
	}
}
