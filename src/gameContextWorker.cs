using System.Collections.Generic;
using System.IO;

using UnityEngine;

/// <summary>
/// Unity MonoBehaviour를 이용한 게임 컨텍스트.
/// gamecontext(GC)와 mecanim(MEC)를 이용한 게임로직과 애니메이션을 구현.
/// </summary>

 
public class GameContextWorker : MonoBehaviour
{
	public static bool isRecordingArtAsset = true; //for uniswf
	
	/// <summary>
	/// 스크린샷 입력처리용 함수
	/// 각 프래임별 스크린샷 해상도 문제가 있어 지원하지않음.
	/// </summary>
	private void ScreenShot()
	{
		// Capture only runs on the frame F4 or S goes down; GetKeyDown is true for a single frame,
		// so holding the key does not repeat the shot.
		if( Input.GetKeyDown(KeyCode.F4) || Input.GetKeyDown(KeyCode.S) )
		{
			string path = "Data/ScreenShot/";

			// directory의 유무를 확인하여 없다면 생성해줌.
			if( Directory.Exists(path) == false )
			{
				Directory.CreateDirectory(path);
			}

			// png 스크린샷 파일이름의 마지막 숫자 세기. GetFiles로 file 목록을 가져와 유니크한 이름을 제작함.
			string[] files = Directory.GetFiles( path, "*.png" );
			string[] nameParts;
			string[] stringSeparators = new string[] {"."};

			int lastScreenShotNumber = 0;
            for (int i = 0; i < files.Length; i++)
            {
				nameParts = files[i].Split(stringSeparators,System.StringSplitOptions.None);
				
				// Only files whose name part before the first dot is longer than 34 characters are
				// considered; the first 34 characters are stripped and the rest must parse as an
				// integer to count.
				if( nameParts[0].Length > 34 )
				{
					System.Text.StringBuilder number = new System.Text.StringBuilder();
					number.Append( nameParts[0] );
					number.Remove(0,34);

					int fileNumber = 0;
					if( int.TryParse(number.ToString().Trim(),out fileNumber) && (lastScreenShotNumber < fileNumber ) )
					{
						lastScreenShotNumber = fileNumber;
					}
				}
			}

			// Numbering continues from the highest parsed number, not the file count, so deleting
			// earlier shots never reuses a higher number; with no matching files the first name
			// ends in 1.
			lastScreenShotNumber++;// 다음번호 넘버링의 파일 이름생성.
			string fileName = "Rooms2_ScreenShot_" + lastScreenShotNumber.ToString()+ ".png";

			Debug.Log("ScreentShot "+fileName);
			Application.CaptureScreenshot(path+fileName);
		}
	}

	/// <summary>
	/// 개발자용 치트키 함수. 데이터 초기화 및 텍스트 리로드.
	/// </summary>
	private void CheatKey()
	{
		// Ctrl must be held while U goes down; U alone does nothing.
		if( Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.U))
		{
			SaveDataManager.GetInstance.UnLockAllData();
		}

		if( Input.GetKeyUp(KeyCode.R))
		{
			GameContext gc = GameContext.GetInstance;
			gc.UIText.ReadFileManual(gc.currentLanguage);
            gc.stageName.ReadFileManual(gc.currentLanguage);
            gc.eventData.ReadFileManual(gc.currentLanguage);
			
			
			//싱글톤 변수라 그런지 프리팹에 넣어두어도 이곳에서 값을 리로드하지못함.
			gc.endData.ContentOptimizeManual(gc.currentLanguage);
            gc.trophyData.ContentOptimizeManual(gc.currentLanguage);
		}
	}

	// Use this for initialization
	void Awake()
	{
		// The worker survives scene loads, which keeps coroutines started on it alive across the
		// main menu load.
		DontDestroyOnLoad(this);
    }
	
	void Start ()
	{
	}

	// Update is called once per frame
	void Update()
	{
		CheatKey();
		ScreenShot();
		
		// The game context is ticked after the cheat and screenshot checks, so a reload triggered
		// this frame is visible to the same frame's update.
		var gameContext = GameContext.GetInstance;
		gameContext.Update(Time.deltaTime);
	}
	
    void OnApplicationPause(bool pause)
    {
        // Pausing on the Start or Intro scene never saves; elsewhere only the pause (not the
        // resume) event saves.
        if(Application.loadedLevelName != "Start" && Application.loadedLevelName != "Intro")
        {
            GameContext gc = GameContext.GetInstance;
            if (pause)
            {
                gc.GameSave();
            }
        }
    }
    void OnApplicationQuit()
    {
        GameContext gc = GameContext.GetInstance;
        gc.GameSave();
    }




    void OnGUI()
    {
		GUI.Box(new Rect(0,0,1,1),string.Empty);
    }
}
