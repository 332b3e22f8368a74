using UnityEngine;

/// <summary>
/// A grid cell (x column, y row from the bottom) as the map files store it.
/// </summary>
public struct POINT
{
	public int x;
	public int y;

	public static POINT zero { get { return new POINT(0, 0); } }

	public POINT(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static explicit operator POINT(Vector2 v)
	{
		return new POINT((int)v.x, (int)v.y);
	}
}
