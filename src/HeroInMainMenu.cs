/*
 * Drives the hero model on the main-menu stage-select screen. It builds the model's body from the
 * costume in GameContext, tints its renderers, and moves it between fixed per-stage positions.
 * Awake caches the transform, places and turns the model, builds the first body, starts the idle
 * animation and fills four tables of 24 positions, one per theme. Each public positioning call
 * sets `process` and starts a coroutine that clears it when done, so a second set request made
 * meanwhile is dropped; a reset request starts regardless. ReturnAnnPosition turns a theme and
 * stage into a table entry and records both as one number, so a move to the stage already held
 * only plays the sound.
 */
using UnityEngine;
using System.Collections;

// Annie Controller (in mainmenu)
public class HeroInMainMenu : MonoBehaviour
{ 
    // @ Stage Select Scene
    //               T1Door1   T1Door2    T1Door3  T2Door1 T2Door2 T2Door3
    //               T3Door1   T3Door2    T3Door3  T4Door1 T4Door2 T4Door3
    // {{{
    private Transform _keyPoint = null; // cache it 
    
    /// <summary>
    /// Last placement encoded as theme * 100 + stage, e.g. theme 2 stage 5 gives 205; it stays 0
    /// until ReturnAnnPosition runs once.
    /// </summary>
    private int currentHeroPosition = 0;
    private FXFactory _fx = null; // cache it

    // Set true if starting moveing annie in mainmenu
    private bool process = false;

    /// <summary>
    /// The "ann_ani" child found in Awake; each costume body's parts are moved under it by
    /// SetCostume.
    /// </summary>
    private Transform ann;
    /// <summary>
    /// The body nodes of the current costume; SetCostume destroys both and finds their replacements
    /// under `ann`.
    /// </summary>
    private Transform annRenderNode;
    private Transform annAniKeyNode;
    private Transform myTrans;

    #region -- Properties --
    /// <summary>
    /// Looks the key point up once by path below this transform and caches it.
    /// </summary>
    private Transform annKeyPoint
    {
	get {
	    if (_keyPoint == null)
	    {
		_keyPoint = myTrans.Find("ann_ani/ann_key_grp/ann_key_base");
	    }
	    return _keyPoint;
	}
    }

    /// <summary>
    /// Finds the scene object named "FXFactory" on first use; its MainMenuUIEffects array supplies
    /// the teleport effects.
    /// </summary>
    private FXFactory fxFactory
    {
	get {
	    if (_fx == null)
	    {
		_fx = GameObject.Find ("FXFactory").GetComponent<FXFactory>();
	    }
	    return _fx;
	}
    }

    #endregion

    //-- @ Stage Select 
    private Vector3[] T1AnnPos = new Vector3[24];
    /// <summary>
    /// Each table has one slot per stage, indexed by stage - 1, and is filled in
    /// InitAnnStageSelectPosition.
    /// </summary>
    private Vector3[] T2AnnPos = new Vector3[24];
    private Vector3[] T3AnnPos = new Vector3[24];
    private Vector3[] T4AnnPos = new Vector3[24];
    /// <summary>
    /// The model is put here first when it is placed or reset.
    /// </summary>
    private Vector3 awayPosition = new Vector3(0, 0, 999);
    /// <summary>
    /// Start position used by Awake and restored by ResetPosition.
    /// </summary>
    private Vector3 annPosition = new Vector3(0.0f, -87.21205f, 230.6409f);
    // }}}

    private HeroCostume costume = HeroCostume.DEFAULT;
    /// <summary>
    /// Rebuilds the body only on the first call or when the worn costume has changed. It creates a
    /// costume body, moves all its children under `ann`, finds the new nodes by name, moves the
    /// render node's subtree to the "character" layer and destroys the empty shell.
    /// </summary>
    public void SetCostume(bool isFirstCall = false)
    {
	GameContext gc = GameContext.GetInstance;
	if (!isFirstCall && costume == gc.WearsCostume)
	{
	    return;
	}

	costume = gc.WearsCostume;

	// DestroyImmediate rather than Destroy: Destroy is deferred to the end of the frame, so the
	// ann.Find calls below could return the old "ann_grp" and "ann_key_grp" instead of the new
	// ones.
	if (annRenderNode != null) DestroyImmediate (annRenderNode.gameObject);
	if (annAniKeyNode != null) DestroyImmediate (annAniKeyNode.gameObject);

	ObjectFactory of = GameObject.Find ("ObjectFactory").GetComponent<ObjectFactory>();
	GameObject heroObj = of.CreateCostumeShopHeroBody(costume);
	Transform renderNode = heroObj.transform;
	// Copies this object's local scale, so the new body matches the size the model already has.
	renderNode.localScale = myTrans.localScale;
	renderNode.parent = ann;
	renderNode.localPosition = Vector3.zero;
	renderNode.localRotation = Quaternion.identity;
	
	// Moving a child under `ann` removes it from renderNode, so index 0 always holds the next
	// child until none are left; an increasing index would skip every second child.
	while (renderNode.GetChildCount() != 0)
	{
	    renderNode.GetChild(0).parent = ann;
	}

	// Both names must exist among the moved children; if "ann_grp" is missing, the
	// GetComponentsInChildren call below throws on null.
	annRenderNode = ann.Find ("ann_grp");
	annAniKeyNode = ann.Find ("ann_key_grp");
	
	// GetComponentsInChildren includes the node itself, so the root of ann_grp also gets the
	// layer.
	Transform[] renderNodes = annRenderNode.GetComponentsInChildren<Transform>();
	foreach (Transform trans in renderNodes)
	{
	    trans.gameObject.layer = LayerMask.NameToLayer("character");
	}
	// heroObj has no children left at this point, so only the empty shell is destroyed.
	Destroy (heroObj);
    }

    public void SetAnnColor( Color color)
    {
	// Searched anew on each call. Reading Renderer.material gives each renderer its own material
	// instance, so the tint affects this model only.
	Transform annAni_grp = myTrans.Find ("ann_ani/ann_grp");
	Renderer[] renderers= annAni_grp.GetComponentsInChildren<Renderer>();
	foreach( Renderer rend in renderers)
	{
	    rend.material.SetColor("_Color", color);
	}
    }

    public void SetAnnColor( float color_r, float color_g, float color_b)
    {
	// Overload for separate channels; alpha is always 1.
	SetAnnColor( new Color ( color_r, color_g, color_b, 1.0f ) );
    }

    /// <summary>
    /// True from a Set/Reset call until its coroutine clears the flag.
    /// </summary>
    public bool GetAnimationProcess()
    {
	return process;
    }

    /// <summary>
    /// Ignored while another positioning coroutine runs.
    /// </summary>
    public void SetAnnePosition( int themeLevel, int stageLevel)
    {
	if( process == false)
	{
	    process = true;
	    StartCoroutine( SetPosition( themeLevel, stageLevel));
	}
    }
    public void SetInitAnnePosition( int themeLevel, int stageLevel)
    {
	if( process == false)
	{
	    process = true;
	    StartCoroutine( SetInitPosition( themeLevel, stageLevel));
	}
    }
    /// <summary>
    /// Unlike the two calls above, this starts a reset even while busy.
    /// </summary>
    public void ResetAnnePosition()
    {
	if( process == false)
	{
	    process = true;
	    StartCoroutine( ResetPosition());
	}else{

	    StopCoroutine("SetPosition");
	    StartCoroutine( ResetPosition());
	    
	}
    }
    /// <summary>
    /// Parks the model, waits 0.1 s, puts it back at the start position, then waits another 0.1 s
    /// before accepting new requests.
    /// </summary>
    IEnumerator ResetPosition()
    {
	myTrans.position = awayPosition;
	yield return new WaitForSeconds (0.1f);
	myTrans.position = annPosition;
	yield return new WaitForSeconds (0.1f);
	
	process = false;
    }
    /// <summary>
    /// Only a change of stage spawns the departure effect, moves the model, spawns the arrival
    /// effect and plays the sound. The first Instantiate reads the key point before the move and
    /// the second reads it after, so the two effects appear at the old and new spots.
    /// </summary>
    IEnumerator SetPosition( int themeLevel, int stageLevel)
    {
	GameContext gc = GameContext.GetInstance;
	if( currentHeroPosition != themeLevel * 100 + stageLevel)
	{
	    Instantiate(fxFactory.MainMenuUIEffects[0], annKeyPoint.position, Quaternion.identity);
	    myTrans.position = awayPosition;
	    myTrans.position = ReturnAnnPosition( themeLevel, stageLevel);
	    Instantiate(fxFactory.MainMenuUIEffects[1], annKeyPoint.position, Quaternion.identity);
	    gc.Audio.PlaySound("snd_UI_levelSelect_AnneTeleport");

	    yield return new WaitForSeconds (0.1f);
	    process = false;
	}
	else
	{
	    // Same stage as before: only the sound plays, and the flag is cleared without the 0.1 s
	    // wait.
	    gc.Audio.PlaySound("snd_UI_levelSelect_AnneTeleport");
	    process = false;
	    yield return 0;
	}
    }
    /// <summary>
    /// First placement after entering the screen: the model waits 0.2 s parked, then arrives with
    /// only the arrival effect, with no departure effect and no sound.
    /// </summary>
    IEnumerator SetInitPosition( int themeLevel, int stageLevel)
    {
	myTrans.position = awayPosition;
	yield return new WaitForSeconds (0.1f);
	yield return new WaitForSeconds (0.1f);
	myTrans.position = ReturnAnnPosition( themeLevel, stageLevel);
	Instantiate(fxFactory.MainMenuUIEffects[1], annKeyPoint.position, Quaternion.identity);
	
	yield return new WaitForSeconds (0.1f);
	process = false;
    }

    /// <summary>
    /// Stages are 1-based. Theme 3 stage 12 reads T3AnnPos[11] and records 312. A stage outside
    /// 1..24 throws IndexOutOfRangeException. A theme outside 1..4 returns Vector3.zero but still
    /// updates currentHeroPosition.
    /// </summary>
    private Vector3 ReturnAnnPosition( int themeLevel, int stageLevel)
    {

	Vector3 pos = Vector3.zero;
	switch( themeLevel)
	{
	case 1:
	    pos = T1AnnPos[stageLevel -1];
	    break;
	case 2:
	    pos = T2AnnPos[stageLevel -1];
	    break;	    
	case 3:
	    pos = T3AnnPos[stageLevel -1];
	    break;
	case 4:
	    pos = T4AnnPos[stageLevel -1];
	    break;
	default :
	    break;

	}
	currentHeroPosition = themeLevel * 100 + stageLevel;
	return pos;
    }
    private void InitAnnStageSelectPosition()
    {
	// Clears all four tables. The assignments below then set each of the 24 indices of every
	// table.
	for( int i = 0; i < 24; i ++)
	{
	    T1AnnPos[i] = Vector3.zero;
	    T2AnnPos[i] = Vector3.zero;
	    T3AnnPos[i] = Vector3.zero;
	    T4AnnPos[i] = Vector3.zero;
	}
	
	
	

	// Indices 0-9, 20 and 21 (stages 1-10, 21 and 22) form one set of spots. All table entries
	// share z = 40.
	T1AnnPos[0] = new Vector3(-70.0f, -78.810f, 40);
	T1AnnPos[1] = new Vector3(-12.46f, -78.810f, 40);
	T1AnnPos[2] = new Vector3(50.15f, -78.810f, 40);
	T1AnnPos[3] = new Vector3(-48.94f, -32.25f, 40);
	T1AnnPos[4] = new Vector3(9.36f, -32.25f, 40);
	T1AnnPos[5] = new Vector3(-72.23f, 13.69f, 40);
	T1AnnPos[6] = new Vector3(-8.35f, 13.69f, 40);
	T1AnnPos[7] = new Vector3(50.37f, 13.69f, 40);
	T1AnnPos[8] = new Vector3(-50.42f, 60.19f, 40);
	T1AnnPos[9] = new Vector3(9.47f, 60.19f, 40);
	T1AnnPos[20] = new Vector3(70.11f, -32.25f, 40);
	T1AnnPos[21] = new Vector3(70.54f, 60.190f, 40);

	// Indices 10-19, 22 and 23 (stages 11-20, 23 and 24) form a second set, with slightly
	// different coordinates from the first.
	T1AnnPos[10] = new Vector3(-70.91f, -80.56f, 40);
	T1AnnPos[11] = new Vector3(-9.73f, -80.56f, 40);
	T1AnnPos[12] = new Vector3(50.69f, -80.56f, 40);
	T1AnnPos[13] = new Vector3(-50.7f, -33.35f, 40);
	T1AnnPos[14] = new Vector3(9.97f, -33.35f, 40);
	T1AnnPos[15] = new Vector3(-72.69f, 13.58f, 40);
	T1AnnPos[16] = new Vector3(-8.49f, 13.58f, 40);
	T1AnnPos[17] = new Vector3(49.66f, 13.58f, 40);
	T1AnnPos[18] = new Vector3(-51.58f, 60.19f, 40);
	T1AnnPos[19] = new Vector3(8.20f, 60.19f, 40);
	T1AnnPos[22] = new Vector3(70.14f, -33.35f, 40);
	T1AnnPos[23] = new Vector3(70.11f, 60.19f, 40);


	T2AnnPos[0] = new Vector3(-70.62f, -74.88f, 40.0f);
	T2AnnPos[1] = new Vector3(-11.44f, -74.88f, 40.0f);
	T2AnnPos[2] = new Vector3(47.21f, -74.88f, 40.0f);
	T2AnnPos[3] = new Vector3(-50.11f, -28.63f, 40.0f);
	T2AnnPos[4] = new Vector3(13.59f, -28.63f, 40.0f);
	T2AnnPos[5] = new Vector3(-73.62f, 17.02f, 40.0f);
	T2AnnPos[6] = new Vector3(-6.87f, 17.02f, 40.0f);
	T2AnnPos[7] = new Vector3(48f, 17.02f, 40.0f);
	T2AnnPos[8] = new Vector3(-48.81f, 63.71f, 40.0f);
	T2AnnPos[9] = new Vector3(13.62f, 63.71f, 40.0f);
	T2AnnPos[20] = new Vector3(74.85f, -28.63f, 40.0f);
	T2AnnPos[21] = new Vector3(71.32f, 61.93f, 40.0f);

	T2AnnPos[10] = new Vector3(-71.99f, -74.55f, 40.0f);
	T2AnnPos[11] = new Vector3(-9.55f, -74.55f, 40.0f);
	T2AnnPos[12] = new Vector3(49.60f, -74.55f, 40.0f);
	T2AnnPos[13] = new Vector3(-48.76f, -29.56f, 40.0f);
	T2AnnPos[14] = new Vector3(15.47f, -29.56f, 40.0f);
	T2AnnPos[15] = new Vector3(-73.28f, 17.02f, 40.0f);
	T2AnnPos[16] = new Vector3(-9.83f, 17.02f, 40.0f);
	T2AnnPos[17] = new Vector3(49.06f, 17.02f, 40.0f);
	T2AnnPos[18] = new Vector3(-49.42f, 63.71f, 40.0f);
	T2AnnPos[19] = new Vector3(13.91f, 63.71f, 40.0f);
	T2AnnPos[22] = new Vector3(70.87f, -29.56f, 40.0f);
	T2AnnPos[23] = new Vector3(75.20f, 63.71f, 40.0f);

	T3AnnPos[0] = new Vector3(-71.44f, -76.70f, 40.0f);
	T3AnnPos[1] = new Vector3(-13.31f, -76.70f, 40.0f);
	T3AnnPos[2] = new Vector3(59.84f, -76.70f, 40.0f);
	T3AnnPos[3] = new Vector3(-55.29f, -30.57f, 40.0f);
	T3AnnPos[4] = new Vector3(11.15f, -30.57f, 40.0f);
	T3AnnPos[5] = new Vector3(-63.95f, 16.56f, 40.0f);
	T3AnnPos[6] = new Vector3(-8.18f, 16.56f, 40.0f);
	T3AnnPos[7] = new Vector3(51.13f, 16.56f, 40.0f);
	T3AnnPos[8] = new Vector3(-43.75f, 62.85f, 40.0f);
	T3AnnPos[9] = new Vector3(04.09f, 62.85f, 40.0f);
	T3AnnPos[20] = new Vector3(74.03f, -30.57f, 40.0f);
	T3AnnPos[21] = new Vector3(49.97f, 62.85f, 40.0f);

	T3AnnPos[10] = new Vector3(-71.97f, -75.10f, 40.0f);
	T3AnnPos[11] = new Vector3(-13.42f, -75.10f, 40.0f);
	T3AnnPos[12] = new Vector3(60.53f, -75.10f, 40.0f);
	T3AnnPos[13] = new Vector3(-54.93f, -30.20f, 40.0f);
	T3AnnPos[14] = new Vector3(11.50f, -30.20f, 40.0f);
	T3AnnPos[15] = new Vector3(-62.52f, 15.93f, 40.0f);
	T3AnnPos[16] = new Vector3(-7.15f, 15.93f, 40.0f);
	T3AnnPos[17] = new Vector3(52.16f, 15.93f, 40.0f);
	T3AnnPos[18] = new Vector3(-43.67f, 63.07f, 40.0f);
	T3AnnPos[19] = new Vector3(3.78f, 63.07f, 40.0f);
	T3AnnPos[22] = new Vector3(73.20f, -30.20f, 40.0f);
	T3AnnPos[23] = new Vector3(49.66f, 63.07f, 40.0f);

	T4AnnPos[0] = new Vector3(-56.38f, -75.80f, 40.0f);
	T4AnnPos[1] = new Vector3(-4.56f, -75.80f, 40.0f);
	T4AnnPos[2] = new Vector3(55.22f, -75.80f, 40.0f);
	T4AnnPos[3] = new Vector3(-39.10f, -35.00f, 40.0f);
	T4AnnPos[4] = new Vector3(14.92f, -35.00f, 40.0f);
	T4AnnPos[5] = new Vector3(-65.68f, 5.30f, 40.0f);
	T4AnnPos[6] = new Vector3(-11.65f, 5.30f, 40.0f);
	T4AnnPos[7] = new Vector3(44.14f, 5.30f, 40.0f);
	T4AnnPos[8] = new Vector3(-42.2f, 46.50f, 40.0f);
	T4AnnPos[9] = new Vector3(16.69f, 46.50f, 40.0f);
	T4AnnPos[20] = new Vector3(72.04f, -35.00f, 40.0f);
	T4AnnPos[21] = new Vector3(65.85f, 46.50f, 40.0f);

	// Theme 4's second set repeats its first set value for value.
	T4AnnPos[10] = new Vector3(-56.38f, -75.80f, 40.0f);
	T4AnnPos[11] = new Vector3(-4.56f, -75.80f, 40.0f);
	T4AnnPos[12] = new Vector3(55.22f, -75.80f, 40.0f);
	T4AnnPos[13] = new Vector3(-39.10f, -35.00f, 40.0f);
	T4AnnPos[14] = new Vector3(14.92f, -35.00f, 40.0f);
	T4AnnPos[15] = new Vector3(-65.68f, 5.30f, 40.0f);
	T4AnnPos[16] = new Vector3(-11.65f, 5.30f, 40.0f);
	T4AnnPos[17] = new Vector3(44.14f, 5.30f, 40.0f);
	T4AnnPos[18] = new Vector3(-42.2f, 46.50f, 40.0f);
	T4AnnPos[19] = new Vector3(16.69f, 46.50f, 40.0f);
	T4AnnPos[22] = new Vector3(72.04f, -35.00f, 40.0f);
	T4AnnPos[23] = new Vector3(65.85f, 46.50f, 40.0f);
    }

    void Awake()
    {
	// myTrans and ann must be assigned before SetCostume, which reads myTrans.localScale and
	// parents the new body under ann.
	myTrans = transform;
	myTrans.position = annPosition;
	// Turns the model half a turn about the Y axis.
	myTrans.Rotate (new Vector3(0f, 180f, 0f));
	
	ann = myTrans.Find("ann_ani");
	// isFirstCall forces the build even when the costume field already equals the worn costume.
	SetCostume(isFirstCall: true);
	
	// Uses the legacy Animation component on "ann_ani"; the clip "idle_main" must exist there.
	ann.animation.Play ("idle_main");
	
	// Runs at the end of Awake, before any positioning coroutine can read the tables.
	InitAnnStageSelectPosition();
    }
}
