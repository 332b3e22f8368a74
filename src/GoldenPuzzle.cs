/*
 * Keeps a count of one to three golden puzzle pieces, shown as three gear child objects, and
 * mirrors it into GameContext.PuzzleCount. SetPuzzleCount rebuilds all three gears from a clamped
 * count, while OnRemovePuzzle and OnAddPuzzle step the count by one and touch only the gear at the
 * edge. Every hide goes through ShowPuzzle, which also spawns an effect from the FXFactory object
 * and plays a sound; showing a gear is silent.
 */
using UnityEngine;

public class GoldenPuzzle : MonoBehaviour {

    private FXFactory _fxFactory;
    protected FXFactory fxFactory
    {
        get
        {
            // Found by name on first use; if no FXFactory object exists the field stays null and
            // the search repeats on the next access.
            if (null == _fxFactory)
            {
                GameObject fxObject = GameObject.Find("FXFactory");
                if (null != fxObject)
                {
                    _fxFactory = fxObject.GetComponent<FXFactory>();
                }
            }
            return _fxFactory;
        }
    }

    int m_nCurrentPuzzleCount = 3;
	// Use this for initialization

	void Start () {
        // Index 0 holds the "c" gear and index 2 the "a" gear, so the "a" gear is the first to
        // vanish when the count drops.
        gears[0] = transform.Find("gear01_puzzle_c").gameObject;
        gears[1] = transform.Find("gear01_puzzle_b").gameObject;
        gears[2] = transform.Find("gear01_puzzle_a").gameObject;

        SetPuzzleCount(3);
	}
	void Update () {
	    
	}

    public void ResetPuzzleCount()
    {
        SetPuzzleCount(3);
    }

    public void SetPuzzleCount(int nCount)
    {
        m_nCurrentPuzzleCount = nCount;

        // The count is clamped to 1..3, and the gears shown follow the clamped count.
        if (m_nCurrentPuzzleCount < 1)
        {
            m_nCurrentPuzzleCount = 1;
        }
        else if(m_nCurrentPuzzleCount > 3)
        {
            m_nCurrentPuzzleCount = 3;
        }
        
        GameContext.GetInstance.PuzzleCount = m_nCurrentPuzzleCount;

        // Gears below the count are shown and the rest hidden: a count of 2 shows indices 0 and 1
        // and hides index 2, with its effect and sound.
        for (int i = 0; i < 3; ++i)
        {
            bool bCurrShow = false;

            if (i < m_nCurrentPuzzleCount)
            {
                bCurrShow = true;
            }

            ShowPuzzle(i, bCurrShow);
        }

    }

    public void OnRemovePuzzle()
    {
        // At a count of 1 the drop to 0 is undone and the method returns before the context or any
        // gear is touched.
        m_nCurrentPuzzleCount--;

        if (m_nCurrentPuzzleCount < 1)
        {
            m_nCurrentPuzzleCount = 1;
            return;
        }

        GameContext.GetInstance.PuzzleCount = m_nCurrentPuzzleCount;

        // The new count is the index of the gear to hide: going from 3 to 2 hides gears[2].
        ShowPuzzle(m_nCurrentPuzzleCount, false);
    }

    public void OnAddPuzzle()
    {
        m_nCurrentPuzzleCount++;

        if (m_nCurrentPuzzleCount > 3)
        {
            m_nCurrentPuzzleCount = 3;
            return;
        }

        GameContext.GetInstance.PuzzleCount = m_nCurrentPuzzleCount;

        // Going from 2 to 3 shows gears[2]; at 3 already, the count is put back and nothing else
        // changes.
        ShowPuzzle(m_nCurrentPuzzleCount-1, true);
    }

    // 퍼즐 보여주기
    void ShowPuzzle(int nPuzzleIndex, bool bIsShow)
    {
        if (nPuzzleIndex < 0 || nPuzzleIndex >= 3  )
        {
            return;
        }

        GameObject gear = gears[nPuzzleIndex];
        
        if (null != gear)
        {
            gear.SetActive( bIsShow );

            if (false == bIsShow)
            {
                ShowPuzzleEffect(gear.transform.position);

                GameContext context = GameContext.GetInstance;
                context.Audio.PlaySound("snd_Lamp_use");
            }
        }
    }

    void ShowPuzzleEffect(Vector3 vPos)
    {
        Instantiate(fxFactory.InGameUIEffects[1], vPos, Quaternion.identity);
    }

    GameObject[] gears = new GameObject[3];
    public GameObject userData;
}
