/*
 * Controls a room door's optional lock and its opening animation. InitLockType stores the type and
 * gives both lock LOD meshes the gold, silver or bronze material for 0, 1 or 2; any other type
 * hides the lock. InitLockTypeForTool does the same for the first LOD mesh only. BeUnlocked clears
 * the lock when the key type matches or is 4, playing the unlock clip and effect before hiding the
 * lock. DoorOpen plays an opening clip and then a closing clip for the given side.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour {
    public Material goldLockMaterial;
    public Material silverLockMaterial;
    public Material bronzeLockMaterial;
    private FXFactory _fxFactory;
    private GameObject doorlock;
    private Animation doorAni;
    /// <summary>
    /// -1 means unlocked, and IsLock tests exactly that value.
    /// </summary>
    private int lockType = -1;
    
    public void DoorOpen(int openDir)
    {
        StartCoroutine(PlayDoorOpen(openDir));
    }
    
    public void InitLockType(int type)
    {
        lockType = type;
        doorlock.SetActive(true);
        Renderer render1 = doorlock.transform.Find("lock_LOD0").GetComponent<Renderer>();
        Renderer render2 = doorlock.transform.Find("lock_LOD1").GetComponent<Renderer>();
          
        switch(lockType)
        {
        case 0:
            render1.material = goldLockMaterial;
            render2.material = goldLockMaterial;
            break;
        case 1:
            render1.material = silverLockMaterial;
            render2.material = silverLockMaterial;
            break;
        case 2:
             render1.material = bronzeLockMaterial;
           render2.material = bronzeLockMaterial;
            break;
        default:
            doorlock.SetActive(false);
            break;
        }
    }
    
    public void InitLockTypeForTool(int type)
	{
		lockType = type;
		doorlock.SetActive(true);
		Renderer render1 = doorlock.transform.Find("lock_LOD0").GetComponent<Renderer>();
		  
		switch(lockType)
		{
		case 0:
			render1.material = goldLockMaterial;
			break;
		case 1:
			render1.material = silverLockMaterial;
			break;
		case 2:
			 render1.material = bronzeLockMaterial;
			break;
		default:
			doorlock.SetActive(false);
			break;
		}
	}    
	
	public void Damaged()
	{
		Destroy(gameObject);
	}
	
	public void BeUnlocked(int unlockType)
	{
		// On a door that is already unlocked, any accepted call leaves lockType at -1 and plays
		// nothing.
		if(unlockType == lockType || unlockType == 4)
		{		
			if(lockType != -1)
			{
				StartCoroutine(PlayUnLockAnimtion());
			}
			// lockType is cleared at once, so IsLock reports false while the unlock clip is still
			// playing.
			lockType = -1;
		}
	}
	
	public bool IsLock()
	{
		if(lockType != -1)
		{
			return true;
		}
		return false;
	}
	
	protected FXFactory fxFactory {
		get {
			if(_fxFactory == null) {
				GameObject objFactory = GameObject.Find("FXFactory");
				if(objFactory != null) {
					_fxFactory = objFactory.GetComponent<FXFactory>();
				}
			}
			return _fxFactory;
		}
	}
	
	IEnumerator PlayUnLockAnimtion()
    {
		Animation lockAni = null;
		lockAni = doorlock.GetComponentInChildren<Animation>();
		lockAni["stand"].speed = 1.5f;
		lockAni.CrossFade("stand");	
		
		Instantiate(fxFactory.RoomEffects[7], doorlock.transform.position, Quaternion.identity);
		while(lockAni.IsPlaying("stand"))
		{
			yield return 0;
		}
		doorlock.SetActive(false);
		yield return 0;
	}
    
    IEnumerator PlayDoorOpen(int openDir)
    {
        string playAni1 = null;
        string playAni2 = null;
        
        // -1 selects the right-hand clips and 1 selects the left-hand ones.
        if(openDir == -1)
        {
            playAni1 = "door_R_on";
            playAni2 = "door_R_off";
        }else if(openDir == 1)
        {
            playAni1 = "door_L_on";
            playAni2 = "door_L_off";
        }
        
        doorAni.Rewind(playAni1);
        doorAni.Rewind(playAni2);
        doorAni.CrossFade(playAni1);
        // The clip length does not include the speed set in Awake. A 1.3 s opening clip at speed
        // 1.3 ends after 1.0 s, but the wait is 1.8 s, leaving a 0.8 s pause before the closing
        // clip.
        yield return new WaitForSeconds(doorAni.GetClip(playAni1).length + 0.5f);
        doorAni.CrossFade(playAni2);     
        yield return 0;
    }
    
	void Awake()
	{
		doorlock = transform.Find("lock").gameObject;
		doorlock.SetActive(false);
		doorAni = GetComponentInChildren<Animation>();
		if(doorAni != null) {
			doorAni["door_R_on"].speed = 1.3f;
			doorAni["door_R_off"].speed = 1.4f;
			doorAni["door_L_on"].speed = 1.3f;
			doorAni["door_L_off"].speed = 1.4f;
		}
	}
}
