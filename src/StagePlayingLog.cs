/*
 * Counts what the player does during one play of a stage, then hands the totals to SaveDataManager
 * in one batch and zeroes itself so the next play starts from nothing.
 */
using UnityEngine;

public class StagePlayingLog
{
	private int moveRoomCount = 0;
	private int rotateRoomCount = 0;
	private int destoryWallCount = 0;
	private int useLampCount = 0;
	private int useItemCount = 0;
	private int useExtramoveCount = 0;
	/// <summary>
	/// Set by CompleteMarionette; repeat calls change nothing.
	/// </summary>
	private bool completeMarionette = false;
	private int destoryMarionetteCount = 0;
	
	public StagePlayingLog ()
	{
	}
	
	public void ApplyGamePlayData ()
	{
		SaveDataManager saveDataManager = SaveDataManager.GetInstance;
		
		saveDataManager.AddUsedLampCount(useLampCount);
		saveDataManager.AddDestroyedWall(destoryWallCount);
		saveDataManager.AddItemUseCount(useItemCount);
		saveDataManager.AddExtraMoveCount(useExtramoveCount);
		saveDataManager.AddRoomMoveCount(moveRoomCount);
		saveDataManager.AddRoomRotateCount(rotateRoomCount);
		
		// Marionette counts and the completion flag reach the save data only when something
		// happened, unlike the six counters above, which are always added even when zero.
		if(destoryMarionetteCount > 0)
		{
			saveDataManager.SetDestroyMarionetteCount(destoryMarionetteCount);
		}
		
		if(completeMarionette)
		{
			saveDataManager.SetCompleteMarionetteCount();
		}
		
		// Resetting here means a second call without new play adds nothing more.
		InitLog();
	}
	
	public void InitLog()
	{
		moveRoomCount = 0;
		rotateRoomCount = 0;
		destoryWallCount = 0;
		useLampCount = 0;
		useItemCount = 0;
		useExtramoveCount = 0;
		completeMarionette = false;
		destoryMarionetteCount = 0;
	}
	
	public void MoveRoom ()
	{
		moveRoomCount++;
	}
	
	public void RotateRoom ()
	{
		rotateRoomCount++;
	}

	public void UseLamp ()
	{
		useLampCount++;
	}

	public void DestoryWall ()
	{
		destoryWallCount++;
	}
	
	public void UseExtramove ()
	{
		useExtramoveCount++;
	}
	
	public void UseItem ()
	{
		useItemCount++;
	}
	
	public void CompleteMarionette ()
	{
		completeMarionette = true;
	}
	
	public void DestroyMarionette ()
	{
		destoryMarionetteCount++;
	}
}
