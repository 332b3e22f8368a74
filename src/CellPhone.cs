using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Phones are paired by their order in a static list: the first phone installed gets id 0 and the
/// second gets id 1.
/// </summary>
public class CellPhone : RoomObject,IPhoneAnimtion
{
	
	// 폰을 구분하기 위해서
	int poneId;
	Animation ani;

	bool playOn=true;
	bool playOff=true;

	/// <summary>
	/// Static, so it lasts across scenes; entries are removed only in OnDestroy.
	/// </summary>
	static List<CellPhone> phoneList=new List<CellPhone>();
	// 맵상에 설치되어 있는 전화기 전부 삭제
	public static void DestroyCellPhones()
	{
		// Destroy is deferred to the end of the frame, so OnDestroy's Remove does not change the
		// list while this loop runs over it.
		foreach(CellPhone p in phoneList)
		{
			Destroy(p.gameObject);
		}
	}
	public static void HideOnOff(bool value)
	{
		foreach(CellPhone p in phoneList)
		{
			p.gameObject.SetActive(value);
		}
	}
	public static int GetInstallCellPhoneCount()
	{
		return phoneList.Count;
	}
	
	public void PlayAnimationPhoneOn()
	{
		// The flag is never reset, so each phone plays each animation once. It also stops the two
		// phones from calling each other without end.
		if(playOn)
		{
			playOn=false;
			ani.Rewind("phone_an_on");
			ani.CrossFade("phone_an_on");
			
			CellPhone targetPhone=CallToAnotherCellPhone ();
			targetPhone.PlayAnimationPhoneOn();
		}
	}
	public void PlayAnimationPhoneOff()
	{
		if(playOff)
		{
			playOff = false;
			ani.Rewind("phone_an_off");
			ani.CrossFade("phone_an_off");
			
			CellPhone targetPhone=CallToAnotherCellPhone ();
			targetPhone.PlayAnimationPhoneOff();
		}
	}
	public CellPhone CallToAnotherCellPhone()
	{
		int targetId=0;
		
		//내 id가 0이면 타켓 id는 1;
		//내 id가 1이면 타켓 id는 0;
		if(poneId==0)
			targetId=1;
	
		// Throws if fewer than two phones are installed. With more than two, every phone that does
		// not have id 0 targets phone 0.
		return phoneList[targetId];
	}
	
	// 설치
	public override void SetRoom(Room room)
	{
		base.SetRoom(room);

		// The id is the phone's place in the list; OnDestroy renumbers the phones left.
		poneId=phoneList.Count;
		phoneList.Add(this);

		// 전화기가 두개가 되는 순간 전부 콜라이더 컴포넌트를 키도록 한다.
		if (phoneList.Count == 2) {
			phoneList [0].gameObject.collider.enabled = true;
			phoneList [1].gameObject.collider.enabled = true;
		} 
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		objcectType = ObjectType.Phone;
		ani=myTransform.GetComponentInChildren<Animation>();

	}


	// 파괴 할때는 리스트에서 제거
	void OnDestroy()
	{
		phoneList.Remove(this);
		for(int i=0; i<phoneList.Count; i++)
			phoneList[i].poneId=i;
	}

}
