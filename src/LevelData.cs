using System.Collections.Generic;

/// <summary>
/// One finished play of a level: room moves, golden puzzle pieces kept and items left.
/// </summary>
public class LevelPlayData
{
	private int moveCount;
	private int puzzleScore;
	private int remainItemCount;

	public LevelPlayData(int nMoveCount, int nPuzzleScore, int nRemainItemCount)
	{
		moveCount = nMoveCount;
		puzzleScore = nPuzzleScore;
		remainItemCount = nRemainItemCount;
	}

	public int MoveCount { get { return moveCount; } }
	public int PuzzleScore { get { return puzzleScore; } }
	public int RemainItemCount { get { return remainItemCount; } }
}

/// <summary>
/// Play statistics of one theme and level for PlayDataCollector: starts, restarts and deaths, the
/// play under way, and a record per clear.
/// </summary>
public class LevelData
{
	private int theme;
	private int level;
	private int playCount;
	private int restartCount;
	private int deathCount;

	// the play under way
	private int moveCount;
	private int puzzleScore;
	private int remainItemCount;

	private List<LevelPlayData> playDatas = new List<LevelPlayData>();

	public int Theme { get { return theme; } set { theme = value; } }
	public int Level { get { return level; } set { level = value; } }
	/// <summary>
	/// Times the level was started; clear records (GetPlayData) can be fewer.
	/// </summary>
	public int PlayCount { get { return playCount; } set { playCount = value; } }
	public int RestartCount { get { return restartCount; } set { restartCount = value; } }
	public int DeathCount { get { return deathCount; } set { deathCount = value; } }

	/// <summary>
	/// A new play begins with the given item count.
	/// </summary>
	public void OnStartStage(int nItemCount)
	{
		playCount++;
		BeginPlay(nItemCount);
	}

	public void OnRestartStage(int nItemCount)
	{
		restartCount++;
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
		deathCount++;
	}

	public void OnClearStage(int nPuzzleCount)
	{
		puzzleScore = nPuzzleCount;
	}

	/// <summary>
	/// Records the play under way.
	/// </summary>
	public void AddPlayData()
	{
		AddPlayData(moveCount, puzzleScore, remainItemCount);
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
		if (index < 0 || index >= playCount)
			return null;
		return index < playDatas.Count ? playDatas[index] : new LevelPlayData(0, 0, 0);
	}

	public void OnReset()
	{
		playCount = 0;
		restartCount = 0;
		deathCount = 0;
		BeginPlay(0);
		playDatas.Clear();
	}
}
