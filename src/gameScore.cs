/// <summary>
/// Counts room moves, object uses and hero moves during a stage, then turns them into three scores
/// when the stage is cleared. Each score falls as its count rises above the map's minimum plus an
/// allowance. CalculateScore also hands the total to the save manager, which decides NewRecord;
/// ResetScore zeroes everything for a new run.
/// </summary>
public class GameScore
{
    /// <summary>
    /// Multiplied by the three-puzzle condition value to give the extra moves allowed above each
    /// minimum.
    /// </summary>
    float weightValue = 10;
    int _roomMoveCount = 0;
    int _objectUseCount = 0;
    int _heroMoveCount = 0;
    
    int _roomMoveScore = 0;
    int _objectUseScore = 0;
    int _heroMoveScore = 0;

    bool _NewRecord = false;

    public GameScore()
    {
        InitGameScore();
    }

    public int RoomMoveScore
    {
        get { return _roomMoveScore; }
    }
    public int ObjectScore
    {
        get { return _objectUseScore; }
    }
    public int HeroMoveScore
    {
        get { return _heroMoveScore; }
    }
    public int StageScore
    {
        get 
        {
            return _roomMoveScore + _objectUseScore + _heroMoveScore ;
        }
    }

    public bool NewRecord
    {
        get { return _NewRecord; }
    }

    public void IncreaseRoomMoveCount()
    {
        _roomMoveCount += 1;
    }
    public void IncreaseObjectCount()
    {
        _objectUseCount += 1;
    }
    public void IncreaseHeroMoveCount()
    {
        _heroMoveCount += 1;
    }

    public void ResetScore()
    {
        _roomMoveCount= 0;
        _objectUseCount= 0;
        _heroMoveCount= 0;

        _roomMoveScore= 0;
        _objectUseScore= 0;
        _heroMoveScore= 0;

        _NewRecord = false;
    }

    /// <summary>
    /// Each score is (allowance + minimum - count) times a weight of 50, 35 or 11, times
    /// 25/puzzle3, and 0 when the count exceeds allowance plus minimum; with puzzle3 1, minRoomMove
    /// 5 and 12 room moves, the score is (10 + 5 - 12) * 50 * 25 = 3750. The puzzle1 value is not
    /// used here.
    /// </summary>
    public void CalculateScore( float puzzle3, float puzzle1,float minRoomMove, float minObjectUse, float minHerMove )
    {
        // A zero three-puzzle value becomes 0.25, so 25/puzzle3 is 100 and the allowance is 2.5
        // moves.
        if( puzzle3 == 0f )
        {
            puzzle3 = 0.25f;
        }

        if( ( ( weightValue * puzzle3 ) + minRoomMove) < _roomMoveCount )	// 3자리 해(gs) : 0으로 나누어지려고 하는 문제 수정.
        {
            _roomMoveScore = 0;
        }
        else
        {
            _roomMoveScore = (int)((((weightValue*puzzle3)+minRoomMove) - _roomMoveCount) * 50f * (25f/puzzle3));
        }

        if( ( ( weightValue * puzzle3 ) + minObjectUse) < _objectUseCount )	// 3자리 해(gs) : 0으로 나누어지려고 하는 문제 수정.
        {
            _objectUseScore = 0;
        }
        else
        {
            _objectUseScore = (int)((((weightValue * puzzle3) + minObjectUse) - _objectUseCount) * 35f * (25f / puzzle3));
        }

        if (((weightValue * puzzle3) + minHerMove) < _heroMoveCount)	// 3자리 해(gs) : 0으로 나누어지려고 하는 문제 수정.
        {
            _heroMoveScore = 0;
        }
        else
        {
            _heroMoveScore = (int)((((weightValue * puzzle3) + minHerMove) - _heroMoveCount) * 11f * (25f / puzzle3));
        }

        SaveDataManager sdm = SaveDataManager.GetInstance;
        GameContext gameContext = GameContext.GetInstance;
        // NewRecord takes the save manager's answer for the summed stage score.
        _NewRecord = sdm.SetStageScore(gameContext.ThemeLevel, gameContext.stageLevel,
            _roomMoveScore + _objectUseScore + _heroMoveScore);
    }


    void InitGameScore()
    {
        ResetScore();
    }
}
