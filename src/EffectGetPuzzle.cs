/*
 * Plays the collect animation for up to three puzzle pieces found under InterUI_Puzzle. OnStart
 * activates the set and starts a staggered sequence in which each piece is detached, scaled up,
 * flashed through the material's _Blend value, then flown and shrunk toward the current stage's
 * door in the level select panel. The door position is kept in a shared field that OnHide later
 * uses to snap all pieces there at near-zero scale. OnDisable stops every running step and
 * deactivates the set.
 */
using UnityEngine;
using System.Collections;

public class EffectGetPuzzle : MonoBehaviour
{
	private	GameObject	m_objPuzzleSet;
    private GameObject m_objPuzzleL;
    private GameObject m_objPuzzleC;
    private GameObject m_objPuzzleR;
    private int m_nPuzzleCount;
    /// <summary>
    /// Fallback position for OnHide until OnPuzzleMoveAnimation stores the real door position.
    /// </summary>
    private Vector3 m_vScaleTargetPos = new Vector3(-100.0f, -70.0f, 0.0f);
 
    public EffectGetPuzzle()
    {
    }
    
	private void Awake()
	{
		m_objPuzzleSet 	= GameObject.Find( "InterUI_Puzzle" );
		
		if ( m_objPuzzleSet != null )
		{
			m_objPuzzleL 	= m_objPuzzleSet.transform.FindChild( "Puzzle_L" ).gameObject;
			m_objPuzzleC 	= m_objPuzzleSet.transform.FindChild( "Puzzle_C" ).gameObject;
			m_objPuzzleR 	= m_objPuzzleSet.transform.FindChild( "Puzzle_R" ).gameObject;
		}
	}
 
    public void OnStart(int nPuzzleCount, int nTheme, int nLevel)
    {		
        // Values above 3 show all three pieces. A value of 0 or less shows none but still
        // activates the set.
        m_nPuzzleCount = nPuzzleCount ;            
		
		m_objPuzzleSet.SetActive( true );
		
		StartCoroutine( OnPuzzleAnimation());
    }
    
    /// <summary>
    /// Pieces start 0.1 seconds apart, left, centre and right, each with its own sound. The piece
    /// coroutines run on their own, so this one ends after its second wait.
    /// </summary>
    private IEnumerator OnPuzzleAnimation()
    {
        if (m_nPuzzleCount > 0)
        {
            StartCoroutine( StartPuzzleAnimation(m_objPuzzleL, new Vector3(-50,  0, 0), "snd_UI_Puzzle_fit1", 12));
        }
        yield return new WaitForSeconds(0.1f);

        if (m_nPuzzleCount > 1)
        {
            StartCoroutine( StartPuzzleAnimation(m_objPuzzleC, new Vector3(0, 12, 0), "snd_UI_Puzzle_fit2", 11));
        }
        yield return new WaitForSeconds(0.1f);
    
        if( m_nPuzzleCount > 2 )
        {
            StartCoroutine( StartPuzzleAnimation(m_objPuzzleR, new Vector3(50, 0, 0), "snd_UI_Puzzle_fit3", 10));
        }
    }
	
 	public void OnHide()
 	{
		Vector3 vScale 		= new Vector3( 0.001f, 0.001f, 0.001f );
		
        m_objPuzzleL.transform.position   = m_vScaleTargetPos;
        m_objPuzzleL.transform.localScale = vScale;										
        
        m_objPuzzleC.transform.position   = m_vScaleTargetPos;
        m_objPuzzleC.transform.localScale = vScale;		 
        
        m_objPuzzleR.transform.position   = m_vScaleTargetPos;
        m_objPuzzleR.transform.localScale = vScale;		 
 	}
	
    public void OnDisable()
    {
		StopAllCoroutines();
		
		m_objPuzzleSet.SetActive( false );
    }
    
    private IEnumerator StartPuzzleAnimation(GameObject objPuzzle, Vector3 vStartPos, string strSoundName, int nEffectNumber)
    {
        objPuzzle.SetActive(true);
        // With the parent cleared, localPosition is a world position, and the scale of 100 is in
        // world units.
        objPuzzle.transform.parent        = null;
        objPuzzle.transform.localPosition = vStartPos;
        objPuzzle.transform.localScale    = new Vector3(100, 100, 100);

        Material mat = objPuzzle.transform.renderer.material;
        mat.SetFloat("_Blend", 0);

        var gc = GameContext.GetInstance;
        gc.Audio.PlaySound(strSoundName);

        StartCoroutine(ShowPuzzleEffect(objPuzzle));
        yield return new WaitForSeconds(0.3f);
    }
    
    private IEnumerator ShowPuzzleEffect(GameObject objPuzzle)
    {
        objPuzzle.renderer.enabled = true;
        Renderer rend    = objPuzzle.GetComponent<Renderer>();
        Material mat     = rend.material;

        mat.SetFloat("_Blend", 0);
        float fCurrentAlpha = 2.0f;
        bool bIsLightUp     = true;

        // Alpha goes 2, 4, 256 by raising it to its own power, then back down by square roots
        // through 16, 4 and 2. _Blend therefore takes 0.4, 25.6, 1.6, 0.4 and 0.2 over five frames
        // before it is reset to 0.
        while (true)
        {
            if (bIsLightUp)
            {
                fCurrentAlpha = Mathf.Pow(fCurrentAlpha, fCurrentAlpha);

                mat.SetFloat("_Blend", fCurrentAlpha * 0.1f);

                if (fCurrentAlpha >= 10.0f)
                {
                    bIsLightUp = false;
                }
            }
            else
            {
                fCurrentAlpha = Mathf.Sqrt(fCurrentAlpha);

                mat.SetFloat("_Blend", fCurrentAlpha * 0.1f);

                if (fCurrentAlpha <= 2.0f)
                {
                    break;
                }
            }

            yield return 0;
        }

        mat.SetFloat("_Blend", 0);

        yield return StartCoroutine(OnPuzzleMoveAnimation(objPuzzle));
    }
    
    private IEnumerator OnPuzzleMoveAnimation(GameObject objPuzzle)
    {
        Vector3 vTargetScale = new Vector3(0.001f, 0.001f, 0.001f);
        var gc               = GameContext.GetInstance;
        var levelSelectPanel = FindObjectOfType<InGameLevelSelectPanel>();
	      // Finds the door for GameContext's current theme and stage level. An
	      // InGameLevelSelectPanel must exist in the scene, or this throws a null reference before
	      // any movement.
	      m_vScaleTargetPos    = levelSelectPanel.GetDoor(gc.ThemeLevel, gc.stageLevel).transform.position;

        yield return new WaitForSeconds(0.5f);

        iTween.MoveTo(objPuzzle, iTween.Hash("position", m_vScaleTargetPos, "time", 0.5f, "easeType", iTween.EaseType.easeInQuart));
        iTween.ScaleTo(objPuzzle, iTween.Hash("scale", vTargetScale, "time", 0.5f, "easeType", iTween.EaseType.easeInQuart));

        yield return new WaitForSeconds(0.5f);
        // Hidden once the 0.5 second tween has had time to finish; the object stays active at its
        // tiny scale.
        objPuzzle.renderer.enabled = false;
    }
}
