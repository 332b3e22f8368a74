/*
 * Shows newly earned trophies one at a time. InvokeTrophyAlarm stores the index list, callback and
 * clear flag, then starts ShowTrophyAlarm, which pops in the shadow and dim. Half a second later
 * it shows the head trophy with its name and description. Once it is shown, a click, A or Start
 * runs HideTrophyAlarm, which drops the head and either shows the next trophy or hides everything
 * and calls the callback. An empty list calls the callback at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrophyAlarm : MonoBehaviour {

	public GameObject trophyShadow_F;
	public GameObject dim;
	public List<GameObject> l_trophies = new List<GameObject>();
	public UILabel Text_TrophyDesc;
	public UILabel Text_TrophyName;

	public ParticleSystem ps_takeEffect;
	
	private GameContext gc;
	
	/// <summary>
	/// Ignores skip input until a trophy is fully shown, and again once hiding starts.
	/// </summary>
	private bool readyToSkip = false;
	
	private List<int> newTrophyIdx;
	
	private GameField.MyDelegate alarmCallback;
	private bool isClear_callback = false;
	
	private int trophyIdx;

	// Use this for initialization
	void Start () {
		gc = GameContext.GetInstance;
	}

	void Test(){
		List<int> li = new List<int>();
		li.Add(1);
		li.Add(2);
		InvokeTrophyAlarm(li);
	}
	
	// Update is called once per frame
	void Update () {
		
		if( (Input.GetMouseButtonDown(0))||
			(XBoxController.GetInstance.IsKeyUp_A())||
		    (XBoxController.GetInstance.IsKeyUp_Start()) ){
			if(readyToSkip){
				StartCoroutine("HideTrophyAlarm");
			}
		}
	}
	
	public void InvokeTrophyAlarm( List<int> _newTrophyIdx, GameField.MyDelegate _callback=null, bool _isClear=false )
	{
		// Stores the caller's list itself, so the removals in HideTrophyAlarm also shrink the
		// caller's list.
		newTrophyIdx = _newTrophyIdx;
		alarmCallback = _callback;
		isClear_callback = _isClear;
		StartCoroutine("ShowTrophyAlarm");
	}
	
	IEnumerator ShowTrophyAlarm(){
		if(newTrophyIdx.Count > 0){
			
			trophyIdx = newTrophyIdx[0];
			print("ShowTrophyAlarm : "+trophyIdx);

			trophyShadow_F.SetActive(true);
			dim.SetActive(true);
			iTween.ScaleFrom(trophyShadow_F, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
			AudioManager audioManager = FindObjectOfType<AudioManager>();
			audioManager.PlaySound("snd_UI_Woosh");
			yield return new WaitForSeconds(0.5f);

			l_trophies[trophyIdx].SetActive(true);
			// Text rows are offset by one from the trophy index, so trophy 0 reads row 1. Column 0
			// holds the name and column 2 the description.
			Text_TrophyName.text = gc.trophyData.trophyTexts[trophyIdx + 1][0];
			Text_TrophyDesc.text = gc.trophyData.trophyTexts[trophyIdx + 1][2];
			Text_TrophyName.gameObject.SetActive(true);
			Text_TrophyDesc.gameObject.SetActive(true);
			ps_takeEffect.Emit(200);
			gc.Audio.PlaySound("snd_UI_Puzzle_fit3");
			
			readyToSkip = true;
		}else{
			if(alarmCallback != null){
				alarmCallback(isClear_callback);
			}
			yield return null;
		}
	}
	
	IEnumerator HideTrophyAlarm(){

		print("deselecte trophy");
		// Cleared first so that further presses during the hide do not start another one.
		readyToSkip = false;
		newTrophyIdx.RemoveAt(0);
		
		if(newTrophyIdx.Count > 0){
			l_trophies[trophyIdx].SetActive(false);
			Text_TrophyDesc.gameObject.SetActive(false);
			Text_TrophyName.gameObject.SetActive(false);
			StartCoroutine("ShowTrophyAlarm");
			yield return null;
		}else{
			Text_TrophyDesc.gameObject.SetActive(false);
			Text_TrophyName.gameObject.SetActive(false);
			l_trophies[trophyIdx].SetActive(false);
			trophyShadow_F.SetActive(false);
			// The dim stays up for 0.1 s after the trophy disappears.
			yield return new WaitForSeconds(0.1f);
			dim.SetActive(false);
			if(alarmCallback != null){
			print("callbackcallback callback!!!!!!");
				alarmCallback(isClear_callback);
			}


			yield return null;
		}
	}



}
