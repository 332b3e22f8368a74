/*
 * Moves a room cursor around the stage grid. The cursor keeps a cell position (X is the column, Y
 * the row), clamps it to the map bounds on each directional step, and places this object at the
 * matching world point offset from the stage start position. Each frame, Update hides the child
 * sprite unless a gamepad is connected, a stage exists, the game has started and it is not paused.
 * Even then the sprite shows only after OnSetUseRoomSelector(true). Other code reads the chosen
 * cell through GetFocusedRoom or IsFocusedRoom.
 */
using UnityEngine;

public class EngineerRoomSelector : MonoBehaviour
{
    private int m_nRoomPosX = 0;
    private int m_nRoomPosY = 0;

    bool m_bIsUseRoomSelector = false;

    GameObject m_spriteObject;

    void Awake()
    {
        // The child "RoomSelectorSprite" must exist: if FindChild returns null, reading
        // .gameObject throws.
        m_spriteObject = this.transform.FindChild("RoomSelectorSprite").gameObject;
    }

    void Update()
    {
        // The checks run in order; the first failing one hides the sprite and returns before the
        // show call at the end.
        if (GameContext.GetInstance.IsGamePadConnected == false)
        {
            OnShow(false);
            return;
        }
        if (GameContext.GetInstance.stage == null)
        {
            OnShow(false);
            return;
        }

        if (!(GameContext.GetInstance.isGameStart) || GameContext.GetInstance.IsPause == true)
        {
            OnShow(false);
            return;
        }

        OnShow(true);
    }

    #region PUBLIC_FUNCTION
    public Room GetFocusedRoom() 
    {
        return RoomManager.GetInstance.GetRoom(m_nRoomPosX, m_nRoomPosY);
    }

    public bool IsFocusedRoom(Room room)
    {
        if (room == null)
        {
            return false;
        }

        // Only grid coordinates are compared, so any room object holding the focused cell counts
        // as focused.
        if (room.positionX == m_nRoomPosX && room.positionY == m_nRoomPosY)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region CONTROLLER
    /// <summary>
    /// The cell and the use flag are reset, but the transform is not moved; it is repositioned on
    /// the next move call.
    /// </summary>
    public void OnReset()
    {
        m_nRoomPosX = 0;
        m_nRoomPosY = 0;
        m_bIsUseRoomSelector = false;
        this.OnShow(false);
    }

    public void OnMoveLeft()
    {
        m_nRoomPosX--;
        if (m_nRoomPosX < 0)
        {
            m_nRoomPosX = 0;
        }
        OnMove(m_nRoomPosX, m_nRoomPosY);
    }

    public void OnMoveRight()
    {
        // The width is read on every step: with width 5, X at 4 steps to 5 and is clamped back to
        // 4.
        int nMapWidth = GameContext.GetInstance.stage.GetMapWidth();
        m_nRoomPosX++;
        if (m_nRoomPosX > (nMapWidth - 1))
        {
            m_nRoomPosX = (nMapWidth - 1);
        }
        OnMove(m_nRoomPosX, m_nRoomPosY);
    }

    public void OnMoveUp()
    {
        int nMapHeight = GameContext.GetInstance.stage.GetMapHeight();
        // Up raises Y, and OnMove adds Y rooms' height to the start position.
        m_nRoomPosY++;
        if (m_nRoomPosY > (nMapHeight - 1))
        {
            m_nRoomPosY = (nMapHeight - 1);
        }

        Debug.Log("OnMoveUp : " + m_nRoomPosY);
        Debug.Log("nMapHeight ; " + nMapHeight);
        OnMove(m_nRoomPosX, m_nRoomPosY);
    }

    public void OnMoveDown()
    {
        m_nRoomPosY--;
        if (m_nRoomPosY < 0)
        {
            m_nRoomPosY = 0;
        }
        OnMove(m_nRoomPosX, m_nRoomPosY);
    }

    /// <summary>
    /// No bounds check is done here, so direct callers must pass a valid cell. For x=2, y=1 the
    /// position is startPosition + (2*ROOMWIDTH, ROOMHEIGHT, -10).
    /// </summary>
    public void OnMove(int nRoomPosX, int nRoomPosY)
    {
        m_nRoomPosX = nRoomPosX;
        m_nRoomPosY = nRoomPosY;

        Vector3 vMovePos = GameContext.GetInstance.stage.startPosition + new Vector3(m_nRoomPosX * Room.ROOMWIDTH, m_nRoomPosY * Room.ROOMHEIGHT, -10);
        gameObject.transform.position = vMovePos;
    }


    #endregion

    public void OnSetUseRoomSelector(bool bIsUse)
    {
        m_bIsUseRoomSelector = bIsUse;
    }

    public void OnShow(bool bIsShow)
    {
        // The sprite is shown only when it is both requested and enabled through the use flag.
        m_spriteObject.SetActive(bIsShow && m_bIsUseRoomSelector);
    }
}
