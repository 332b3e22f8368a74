using System.Collections.Generic;

/// <summary>
/// One finished play of a level: room moves, golden puzzle pieces kept and items left.
/// </summary>
public class LevelPlayData
{
	public LevelPlayData(int nMoveCount, int nPuzzleScore, int nRemainItemCount)
	{
		MoveCount = nMoveCount;
		PuzzleScore = nPuzzleScore;
		RemainItemCount = nRemainItemCount;
	}

	public int MoveCount { get; private set; }
	public int PuzzleScore { get; private set; }
	public int RemainItemCount { get; private set; }
}

/// <summary>
/// Play statistics of one theme and level for PlayDataCollector: starts, restarts and deaths, the
/// play under way, and a record per play (blank unless it was cleared).
/// </summary>
public class LevelData
{
	// the play under way
	private int moveCount;
	private int puzzleScore;
	private int remainItemCount;

	private List<LevelPlayData> playDatas = new List<LevelPlayData>();

	public int Theme { get; set; }
	public int Level { get; set; }
	public int PlayCount { get; set; }		// times started; clear records (GetPlayData) can be fewer
	public int RestartCount { get; set; }
	public int DeathCount { get; set; }

	/// <summary>
	/// A new play begins with the given item count.
	/// </summary>
	public void OnStartStage(int nItemCount)
	{
		PlayCount++;
		BeginPlay(nItemCount);
	}

	public void OnRestartStage(int nItemCount)
	{
		RestartCount++;
		BeginPlay(nItemCount);
	}

	private void BeginPlay(int nItemCount)
	{
		moveCount = 0;
		puzzleScore = 0;
		remainItemCount = nItemCount;
	}

	public void OnRoomMove()
	{
		moveCount++;
	}

	public void OnUseItem()
	{
		remainItemCount--;
	}

	public void OnAnnDead()
	{
		DeathCount++;
	}

	public void OnClearStage(int nPuzzleCount)
	{
		puzzleScore = nPuzzleCount;
	}

	/// <summary>
	/// Records the play under way as play PlayCount - 1; earlier plays without a record stay blank.
	/// </summary>
	public void AddPlayData()
	{
		while (playDatas.Count < PlayCount)
			playDatas.Add(new LevelPlayData(0, 0, 0));
		playDatas[PlayCount - 1] = new LevelPlayData(moveCount, puzzleScore, remainItemCount);
	}

	public void AddPlayData(int nMoveCount, int nPuzzleScore, int nRemainItemCount)
	{
		playDatas.Add(new LevelPlayData(nMoveCount, nPuzzleScore, nRemainItemCount));
	}

	/// <summary>
	/// Null past the plays started; a play without a record (not cleared) reads as a blank one.
	/// </summary>
	public LevelPlayData GetPlayData(int index)
	{
		if (index < 0 || index >= PlayCount)
			return null;
		return index < playDatas.Count ? playDatas[index] : new LevelPlayData(0, 0, 0);
	}

	public void OnReset()
	{
		PlayCount = 0;
		RestartCount = 0;
		DeathCount = 0;
		BeginPlay(0);
		playDatas.Clear();
	}
}
