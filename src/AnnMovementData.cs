/*
 * Holds a movement type and an integer direction as plain settable values, with no checks on
 * either.
 */
using UnityEngine;

public class AnnMovementData
{

	private AnnMoveType m_eAnnMoveType;
	private int m_nMoveDirection;

	public AnnMovementData ()
	{
	}
	
	public AnnMoveType MoveType 
	{
		get{return this.m_eAnnMoveType;}
		set{this.m_eAnnMoveType = value;}	
	}
	
	public int MoveDirection
	{
		get{return this.m_nMoveDirection;}
		set{this.m_nMoveDirection = value;}
	}
}
