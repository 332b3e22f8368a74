/*
 * Holds the game's shared session state: settings read from the save data, the current theme and
 * stage, in-game flags and the live Stage object, reached through the Singleton-backed
 * GetInstance. The constructor creates the worker, button controller and audio GameObjects.
 * InitGameContext must then run before anything else, because it creates the text and data tables
 * that InitCurrentLanguage fills and that ResetGameContext later reloads. Screen size comes from a
 * fixed 3x3 table of size step and ratio step, with a fallback that steps down when the desktop is
 * narrower. Per-frame work goes through Update, which polls gamepads and forwards to the current
 * stage.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class GameContext
{
    /// <summary>
    /// Static settings steps shared by every use of the class; the default of 2 for both volumes
    /// holds only until InitGameContext overwrites them from the save data.
    /// </summary>
    public static int		m_nCurrBGMVolumeStep = 2;
    public static int		m_nCurrSEVolumeStep = 2;
    /// <summary>
    /// The size step (0 to 2) and ratio step (0 to 2) index the resolution table in
    /// SetInitialScreenSize and RefreshScreenSize. Any other value matches no case and leaves width
    /// and height at 0.
    /// </summary>
    public static int		m_nCurrScreenSizeStep;
    public static int		m_nCurrScreenRatioStep;
    public static bool		m_bIsFullScreen;
    public GameContextWorker	gcWorker;
    public StagePlayingLog	playLog = new StagePlayingLog();
    public SlideRooms		slideRooms = new SlideRooms();
    /// <summary>
    /// Cleared back to false and NoItem by ResetGamePlay.
    /// </summary>
    public bool	iapEventStart;			/// IAP
    public IAPItem	usedIapItem = IAPItem.NoItem;
    /// <summary>
    /// Created in InitGameContext; the accessors and language loading below assume that call has
    /// already happened.
    /// </summary>
    RecomendItem	recomenedItemInfo;
    UsableItems	usableItems;
    UITextData	uiText;
    public bool			iapCoinProcess = false;
    public StageName		stageName;
    public TrophyData	trophyData;
    public StageEventData	eventData;
    public StageEndData		endData;
    public BuyProcess	ItemBuyProcess = BuyProcess.BUY_UNPROCESSED;
    public bool inGameShopOpened;
    public bool itemFailureNotice;
    public LanguageState	currentLanguage;
    public int	stageLevel = 1;
    public bool				AnnRotateRoom = false;
    public bool				isAllRoomInPlace;
    bool _touchDevice;
    Resolution[] resolutions;
    Mutex				m_Mutex;
    /// <summary>
    /// Filled only by SetAvailableResolution, with each display mode grouped by the aspect ratio it
    /// reduces to.
    /// </summary>
    List<Vector2>	Res16to12;
    List<Vector2>	Res16to10;
    List<Vector2>	Res16to9;
    AudioManager		_audio;
    UIButtonController	buttonController;
    int				_themeLevel = 1;
    int				_layerLevel = 0;
    ZoomState		_zoom = ZoomState.NoZoom;
    /// <summary>
    /// Reset to 3 both by ResetGameContext and at each stage start by InitIngame.
    /// </summary>
    int				_puzzleCount = 3;
    bool			_eventOnOff = false;
    bool			_annBombUse = false;
    bool			_annBrowse = false;
    bool			_talkBubbleOnOff = false;
    bool			_interBubbleOnOff = true;
    bool			_cs_notice;
    bool			_gms_notice;
    int				_activatedRoomCount = 0;
    int				_autoSelectingMansion = 0;
    bool			_showUnderworldBtnEffect = false;
    HeroCostume		costume = HeroCostume.DEFAULT;
    bool			freeCostumeItem = false;
    bool			m_bIsUnderWorld;
    bool			m_bIsBackFromInGame;
    bool			m_bIsConnectGamePad;
    int				_playedThemeLevel = 1;
    int				_playedStageLevel = 1;
    /// <summary>
    /// The current stage; cleared to null by ResetGameContext and replaced by RestartStage and
    /// NextStage.
    /// </summary>
    Stage			_stage;
    bool			_isGameStart = false;
    bool			_isPause = false;
    bool			_notFirst;
    GameScore			gameScore;
    /// <summary>
    /// Private, so instances come from the Singleton helper through GetInstance. Each construction
    /// adds three new GameObjects carrying the worker, button controller and audio components, and
    /// takes an initial gamepad reading.
    /// </summary>
    GameContext()
    {
        GameObject gcworker = new GameObject("GameContextWorker");
        gcWorker = gcworker.AddComponent<GameContextWorker>();
        GameObject buttonController = new GameObject("UIButtonController");
        this.buttonController = buttonController.AddComponent<UIButtonController>();
        GameObject audio = new GameObject("AudioPlayer");
        _audio = audio.AddComponent<AudioManager>();
        _touchDevice = false;
        _CheckGamePadConnection ();
        resolutions = Screen.GetResolution;
    }

    #region Init_and_ETC
    public static GameContext GetInstance
    {
        get
        {
            return Singleton<GameContext>.GetInstance;
        }
    }
    /// <summary>
    /// Order matters here. The data objects are created first because InitCurrentLanguage loads
    /// text into UIText, stageName, eventData, endData and trophyData. The saved screen and volume
    /// steps are read next, and SetInitialScreenSize then applies them, which may lower the stored
    /// steps.
    /// </summary>
    public void	InitGameContext()
    {
        recomenedItemInfo = new RecomendItem();
        usableItems = new UsableItems();
        uiText = new UITextData();
        stageName = new StageName();
        eventData = new StageEventData();
        endData = new StageEndData();
        trophyData = new TrophyData();
        gameScore = new GameScore ();

        SaveDataManager sdm = SaveDataManager.GetInstance;
        costume = sdm.GetCurrentCostume();

        InitCurrentLanguage ();
        SetGameQuality ();

        m_nCurrScreenSizeStep = SaveDataManager.GetInstance.GetScreenSizeState ();
        m_nCurrScreenRatioStep = SaveDataManager.GetInstance.GetScreenRatioState ();
        m_bIsFullScreen = SaveDataManager.GetInstance.GetFullScreenState ();
        m_nCurrBGMVolumeStep = SaveDataManager.GetInstance.GetBGMState ();
        m_nCurrSEVolumeStep = SaveDataManager.GetInstance.GetSEState ();

        SetInitialScreenSize ();
    }

    /// <summary>
    /// Sorts the display modes in resolutions into 16:12, 16:10 and 16:9 lists by scaling each
    /// width to 16. A mode whose scaled height is not 12, 10 or 9 is dropped.
    /// </summary>
    private void SetAvailableResolution()
    {
        Debug.Log ("SetAvailableResolution called");
        Res16to12 = new List<Vector2> ();
        Res16to10 = new List<Vector2> ();
        Res16to9 = new List<Vector2> ();
        foreach(Resolution resolution in resolutions) {
            Debug.Log (resolution.width + "x" + resolution.height);

            // resolution.width / 16 is integer division, done before the result becomes a float;
            // width / gcd is then float division. For 1920x1080, gcd is 120, which gives 16 : 9.
            // For 1366x768, gcd is 85 and the scaled width is about 16.07, so that mode matches no
            // list.
            float gcd = resolution.width / 16;
            float width = resolution.width / gcd;
            float height = resolution.height / gcd;

            Debug.Log (width + " : " + height);
            if(width == 16 && height == 12) {
                Res16to12.Add (new Vector2 (resolution.width, resolution.height));
            } else if(width == 16 && height == 10) {
                Res16to10.Add (new Vector2 (resolution.width, resolution.height));
            } else if(width == 16 && height == 9) {
                Res16to9.Add (new Vector2 (resolution.width, resolution.height));
            }
        }
        foreach(Vector2 resolution in Res16to12) {
            Debug.Log ("16:12 = " + resolution);
        }
        foreach(Vector2 resolution in Res16to10) {
            Debug.Log ("16:10 = " + resolution);
        }
        foreach(Vector2 resolution in Res16to9) {
            Debug.Log ("16:9 = " + resolution);
        }
    }

    /// <summary>
    /// Maps the stored size and ratio steps to a resolution and applies it, stepping down first if
    /// the width exceeds the current desktop width. Each retry changes the static step fields, so
    /// the lowered values stay in place for RefreshScreenSize and for later reads.
    /// </summary>
    private void SetInitialScreenSize()
    {
        int width = 0;
        int height = 0;
        Debug.Log ("m_nCurrScreenSizeStep : " + m_nCurrScreenSizeStep);
        Debug.Log ("m_nCurrScreenRatioStep : " + m_nCurrScreenRatioStep);
        switch (m_nCurrScreenSizeStep)
        {
        case 0:
            switch (m_nCurrScreenRatioStep)
            {
            case 0:
                width = 1280;
                height = 720;
                break;
            case 1:
                width = 1280;
                height = 800;
                break;
            case 2:
                width = 960;
                height = 640;
                break;
            }
            break;
        case 1:
            switch (m_nCurrScreenRatioStep)
            {
            case 0:
                width = 1600;
                height = 900;
                break;
            case 1:
                width = 1680;
                height = 1050;
                break;
            case 2:
                width = 1152;
                height = 768;
                break;
            }
            break;
        case 2:
            switch (m_nCurrScreenRatioStep)
            {
            case 0:
                width = 1920;
                height = 1080;
                break;
            case 1:
                width = 1920;
                height = 1200;
                break;
            case 2:
                width = 1440;
                height = 960;
                break;
            }
            break;
        }
            // The fallback shrinks the size step first, then moves the ratio step toward 2, whose
            // widths (960, 1152, 1440) are the narrowest at each size. Example on a 1366-wide
            // desktop with size 2 and ratio 1: 1920 is too wide, size 1 gives 1680 and is still
            // too wide, size 0 gives 1280, so 1280x800 is applied. At size 0 and ratio 2 neither
            // branch can fire, so the recursion ends and 960x640 is applied even when it is wider
            // than the desktop.
            if (width > Screen.currentResolution.width && m_nCurrScreenSizeStep > 0)
            {
                m_nCurrScreenSizeStep--;
                SetInitialScreenSize ();
            }
            else if (width > Screen.currentResolution.width && m_nCurrScreenRatioStep < 2)
            {
                m_nCurrScreenRatioStep++;
            SetInitialScreenSize ();
            }
            else
            {
                Screen.SetResolution (width, height, m_bIsFullScreen);
            }
    }
    /// <summary>
    /// Applies the stored size and ratio steps with the same table as SetInitialScreenSize but
    /// without the desktop-width fallback. The static steps are set first, then this is called.
    /// </summary>
    public void RefreshScreenSize ()
    {
        int width = 0;
        int height = 0;
        Debug.Log ("m_nCurrScreenSizeStep : " + m_nCurrScreenSizeStep);
        Debug.Log ("m_nCurrScreenRatioStep : " + m_nCurrScreenRatioStep);
        switch (m_nCurrScreenSizeStep)
        {
        case 0:
            switch (m_nCurrScreenRatioStep)
            {
            case 0:
                width = 1280;
                height = 720;
                break;
            case 1:
                width = 1280;
                height = 800;
                break;
            case 2:
                width = 960;
                height = 640;
                break;
            }
            break;
        case 1:
            switch (m_nCurrScreenRatioStep)
            {
            case 0:
                width = 1600;
                height = 900;
                break;
            case 1:
                width = 1680;
                height = 1050;
                break;
            case 2:
                width = 1152;
                height = 768;
                break;
            }
            break;
        case 2:
            switch (m_nCurrScreenRatioStep)
            {
            case 0:
                width = 1920;
                height = 1080;
                break;
            case 1:
                width = 1920;
                height = 1200;
                break;
            case 2:
                width = 1440;
                height = 960;
                break;
            }
            break;
        }
            Screen.SetResolution (width, height, m_bIsFullScreen);
    }

    /// <summary>
    /// Returns only the current and played theme and stage levels to 1; costume, purchase and
    /// in-game flags are left untouched.
    /// </summary>
    public void ResetPlayedStageInfo()
    {
        ThemeLevel = 1;
        stageLevel = 1;

        _playedThemeLevel = 1;
        _playedStageLevel = 1;
    }

    /// <summary>
    /// A middle-level reset covering levels, costume, and the purchase and in-app flags. It leaves
    /// alone the stage, zoom, bubbles and language, which ResetGameContext also clears.
    /// </summary>
    public void ResetGamePlay()
    {
        ThemeLevel = 1;
        stageLevel = 1;
        costume = HeroCostume.DEFAULT;
        freeCostumeItem = false;
        _playedThemeLevel = 1;
        _playedStageLevel = 1;

        iapEventStart = false;
        usedIapItem = IAPItem.NoItem;

        itemFailureNotice = false;
        inGameShopOpened = false;
        ItemBuyProcess = BuyProcess.BUY_UNPROCESSED;
        iapCoinProcess = false;

        AnnRotateRoom = false;
    }
    /// <summary>
    /// Full reset of the session state. It reloads all language text through InitCurrentLanguage,
    /// so InitGameContext must have run first. It also looks up a GameObject named FontFactory by
    /// name; if none exists, Find returns null and the GetComponent call throws.
    /// </summary>
    public void	ResetGameContext()
    {
        buttonController.InitData();
        ThemeLevel = 1;
        stageLevel = 1;
        costume = HeroCostume.DEFAULT;
        freeCostumeItem = false;

        _layerLevel = 0;
        _zoom = ZoomState.NoZoom;
        _puzzleCount = 3;

        _eventOnOff = false;
        _annBombUse = false;
        _annBrowse = false;
        _talkBubbleOnOff = false;
        _interBubbleOnOff = true;
        _activatedRoomCount = 0;

        _stage = null;
        _isGameStart = false;
        _isPause = false;
        _notFirst = false;
        isAllRoomInPlace = false;

        playLog.InitLog();
        _playedThemeLevel = 1;
        _playedStageLevel = 1;

        _cs_notice = false;
        _gms_notice = false;
        itemFailureNotice = false;
        inGameShopOpened = false;
        ItemBuyProcess = BuyProcess.BUY_UNPROCESSED;
        iapCoinProcess = false;
        AnnRotateRoom = false;

        InitCurrentLanguage ();
        GameObject.Find ("FontFactory").GetComponent<LocalizeStringData>().SetFont(currentLanguage);
    }

    /// <summary>
    /// Reads the saved language. When that is the enum's zero value, a language is chosen from
    /// Application.systemLanguage, with English for any language not listed, and written back, so
    /// detection only runs until a choice has been saved. The chosen language then drives loading
    /// of every text table below.
    /// </summary>
    private void	InitCurrentLanguage ()
    {
        SaveDataManager sd = SaveDataManager.GetInstance;
        currentLanguage = sd.GetGameLanguage ();
        if (currentLanguage == 0)
        {
            switch (Application.systemLanguage)
            {
            case SystemLanguage.French:
                currentLanguage = LanguageState.French;
                break;
            case SystemLanguage.German:
                currentLanguage = LanguageState.German;
                break;
            case SystemLanguage.Korean:
                currentLanguage = LanguageState.Korean;
                break;
            case SystemLanguage.Japanese:
                currentLanguage = LanguageState.Japanese;
                break;
            case SystemLanguage.Chinese:
                currentLanguage = LanguageState.Chinese_Sim;
                break;
            case SystemLanguage.Spanish:
                currentLanguage = LanguageState.Spanish;
                break;
            case SystemLanguage.Portuguese:
                currentLanguage = LanguageState.Portuguese;
                break;
            case SystemLanguage.Czech:
                currentLanguage = LanguageState.Czech;
                break;
            case SystemLanguage.Polish:
                currentLanguage = LanguageState.Polish;
                break;
            default:
                currentLanguage = LanguageState.English;
                break;
            }
            sd.SetGameLanguage(currentLanguage);
        }

        UIText.ReadFileManual (currentLanguage);
        stageName.ReadFileManual (currentLanguage);
        eventData.ReadFileManual (currentLanguage);
        endData.ContentOptimizeManual (currentLanguage);
        trophyData.ContentOptimizeManual (currentLanguage);

    }

    /// <summary>
    /// Fixed quality setup: shaders are capped at LOD 300, and a maximumLODLevel of 0 keeps the
    /// highest-detail mesh LOD available.
    /// </summary>
    private void	SetGameQuality ()
    {
        Shader.globalMaximumLOD = 300;
        QualitySettings.maximumLODLevel = 0;

        BlendShapeControl.repeatRating = 0.3333f;
    }
    #endregion

    #region InGame
    /// <summary>
    /// stage is used before the flag is set, so this must only be called while a stage exists.
    /// </summary>
    public void	SetIsAllRoomInPlace(bool value)
    {
        stage.OnResetWoodenDolls();

        isAllRoomInPlace = value;
    }
    /// <summary>
    /// Prepares a stage start: it clears the pause and start flags, restores three puzzles, resets
    /// the score and starts the theme's looping BGM. freeCostumeItem becomes true exactly when a
    /// non-default costume is worn.
    /// </summary>
    public void	InitIngame()
    {
        Debug.Log ("InitInGame called");
        _isPause = false;
        _isGameStart = false;
        isAllRoomInPlace = false;
        _puzzleCount = 3;
        if(costume != HeroCostume.DEFAULT) {
            freeCostumeItem = true;
        } else {
            freeCostumeItem = false;
        }
        string strAudio = string.Empty;
        // Theme to BGM clip: themes 1 and 99 share the spring track, 5 through 8 share the
        // basement track, and any unlisted theme plays the title track.
        switch (ThemeLevel)
        {
        case 1:
        case 99:	strAudio = "Rooms_Spring";	break;
        case 2:	strAudio = "Rooms_Summer";	break;
        case 3:	strAudio = "rooms_autumn";	break;
        case 4:	strAudio = "Rooms_Winter";	break;
        case 5:
        case 6:
        case 7:
        case 8:	strAudio = "Rooms The Mansion basement";	break;
        default:	strAudio = "rooms_title";	break;
        }

        gameScore.ResetScore();
        Audio.PlayBGM(strAudio, true);
    }

    public Stage	stage
    {
        get {
            return _stage;
        }
        set {
            _stage = value;
        }
    }

    public bool	isGameStart
    {
        get	{
            return	_isGameStart;
        }
        set	{
            _isGameStart = value;
        }
    }

    /// <summary>
    /// Replaces the stage with a fresh GameField for the current ThemeLevel and stageLevel and
    /// resets it; it always returns true. NextStage builds the stage the same way, so the stage it
    /// creates is whatever the level fields hold when it is called.
    /// </summary>
    public bool	RestartStage ()
    {
        stage = null;
        stage = new GameField(ThemeLevel, stageLevel);
        ((GameField)stage).ResetGame();
        return true;
    }
    public void	NextStage ()
    {
        stage = null;

        stage = new GameField(ThemeLevel, stageLevel);
        ((GameField)stage).ResetGame();
    }

    /// <summary>
    /// Falls back to the current theme and stage only when both arguments are 0; if just one is 0,
    /// the pair is passed on as given. Inside this method the stage parameter hides the stage
    /// property.
    /// </summary>
    public IAPItem[]	GetPlayStageRecomendItem (int theme = 0, int stage = 0)
    {
        if (theme == 0 && stage == 0)
        {
            theme = ThemeLevel;
            stage = stageLevel;
        }
        return	recomenedItemInfo.GetRecomendItem(theme, stage);
    }
    public IAPItem[]	GetPlayStageUsableItem ()
    {
        return	usableItems.GetRecomendItem(ThemeLevel, stageLevel);
    }
    #endregion

    /// <summary>
    /// Stores the audio settings through the AudioManager, then has the save manager write its
    /// data.
    /// </summary>
    public void	GameSave()
    {
        _audio.SaveAudioState();
        SaveDataManager sd = SaveDataManager.GetInstance;
        sd.Save();
    }

    /// <summary>
    /// Pausing sets Time.timeScale to 0, which freezes time-scaled updates. iTween is switched to
    /// real time during the pause so its tweens keep running, and back to scaled time on resume.
    /// </summary>
    public bool	IsPause
    {
        get {
            return _isPause;
        }
        set {
            _isPause = value;
            iTween.Defaults.useRealTime = value;
            if(_isPause) {
                Time.timeScale = 0;
            } else {
                Time.timeScale = 1;
            }
        }
    }


    /// <summary>
    /// Takes the frame delta from its caller and runs the gamepad check on every call. The if
    /// (stage) test relies on an implicit bool conversion on Stage, and a null stage skips the
    /// update.
    /// </summary>
    public void	Update (float delta)
    {
        _CheckGamePadConnection ();
        if (stage)
        {
            stage.Update(delta);
        }
    }
    #region property
    public bool	InterBubbleOnOff
    {
        get	{
            return	_interBubbleOnOff;
        }
        set	{
            _interBubbleOnOff = value;
        }
    }

    public bool	TalkBubbleOnOff
    {
        get	{
            return	_talkBubbleOnOff;
        }
        set	{
            _talkBubbleOnOff = value;
        }
    }

    public ZoomState	Zoom {
        get {
            return	_zoom;
        }
        set {
            _zoom = value;
        }
    }

    public bool AnnBrowse
    {
        get {
            return _annBrowse;
        }
        set {
            _annBrowse = value;
        }
    }

    public bool AnnBombUse
    {
        get {
            return _annBombUse;
        }
        set {
            _annBombUse = value;
        }
    }

    public bool EventOnOff
    {
        get {
            return _eventOnOff;
        }
        set {
            _eventOnOff = value;
        }
    }

    public int	PuzzleCount
    {
        get {
            return _puzzleCount;
        }
        set {
            _puzzleCount = value;
        }
    }

    /// <summary>
    /// The inequality check only skips a redundant write; setting the same value has no other
    /// effect.
    /// </summary>
    public int	ThemeLevel {
        get {
            return _themeLevel;
        }
        set {
            if (_themeLevel != value)
            {
                _themeLevel = value;
            }
        }
    }
    public int	ActivatedRoomCount {
        get {
            return _activatedRoomCount;
        }
        set {
            _activatedRoomCount = value;
        }
    }

    public int	LayerLevel {
        get {
            return _layerLevel;
        }
        set {
            _layerLevel = value;
        }
    }

    public HeroCostume	WearsCostume
    {
        get {
            return costume;
        }
        set {
            costume = value;
        }
    }

    /// <summary>
    /// Created in InitGameContext, so this returns null before that call.
    /// </summary>
    public GameScore GameScore {
        get {
            return gameScore;
        }
    }

    public int PlayedThemeLevel
    {
        get {
            return _playedThemeLevel;
        }
        set {
            _playedThemeLevel = value;
        }
    }
    public int PlayedStageLevel
    {
        get {
            return _playedStageLevel;
        }
        set {
            _playedStageLevel = value;
        }
    }

    public int AutoSelectingMansion
    {
        get	{
            return	_autoSelectingMansion;
        }
        set	{
            _autoSelectingMansion = value;
        }
    }

    public bool ShowUnderworldBtnEffect
    {
        get	{
            return	_showUnderworldBtnEffect;
        }
        set	{
            _showUnderworldBtnEffect = value;
        }
    }

    public bool NotFirstPlayed
    {
        get {
            return _notFirst;
        }
        set {
            _notFirst = value;
        }
    }
    public UITextData	UIText
    {
        get {
            return	uiText;
        }
    }
    public AudioManager	Audio
    {
        get	{
            return	_audio;
        }
    }
    public bool	FreeCostumeItem
    {
        get	{
            return	freeCostumeItem;
        }
        set
        {
            freeCostumeItem = false;
        }
    }
    public UIButtonController	UIButtonController
    {
        get
        {
            return	buttonController;
        }
    }
    public bool	IsUnderWorld {
        get	{
            return	m_bIsUnderWorld;
        }
        set	{
            m_bIsUnderWorld = value;
        }
    }

    public bool	IsBackFromInGame {
        get	{
            return	m_bIsBackFromInGame;
        }
        set	{
            m_bIsBackFromInGame = value;
        }
    }

    public bool	IsGamePadConnected
    {
        get	{
            return	m_bIsConnectGamePad;
        }
        set	{
            m_bIsConnectGamePad = value;
        }
    }
    #endregion
    #region GamePad
    /// <summary>
    /// Marks a gamepad as connected whenever Unity reports at least one joystick name. Because this
    /// runs on every Update, it overwrites any value set through IsGamePadConnected.
    /// </summary>
    void	_CheckGamePadConnection ()
    {
        string[] joystickNames = Input.GetJoystickNames ();
        if (joystickNames.Length > 0)
        {
            m_bIsConnectGamePad = true;
        }
        else
        {
            m_bIsConnectGamePad = false;
        }
    }
    #endregion
}
