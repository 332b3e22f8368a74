/*
 * Shows the gold, silver and bronze key icons as the main character collects keys. Start hides all
 * three. Each frame, once the game has started and a stage exists, Update asks the character about
 * each hidden key; when that key is held, Update shows its icon and asks the effect factory for a
 * key effect at the icon's position.
 */
using UnityEngine;

public class KeyHolder : MonoBehaviour 
{
	public GameObject keyGold;
	public GameObject keySilver;
	public GameObject keyBronze;
	
	private FXFactory _fxFactory;
	protected FXFactory fxFactory
	{
		get
		{
			// The factory is found by object name and cached once found; while none exists the
			// property returns null and the next access searches again.
			if(_fxFactory == null)
			{
				GameObject obj = GameObject.Find("FXFactory");
				if(obj!=null)
				{
					_fxFactory = obj.GetComponent<FXFactory>();
				}
			}
			return _fxFactory;
		}
	}
	
    public void ResetKeyHolder()
    {
        keyGold.SetActive(false);
        keySilver.SetActive(false);
        keyBronze.SetActive(false);
    }

	// Use this for initialization
	void Start () 
	{
		ResetKeyHolder();
	}
	
	// update key panel.
	void Update () 
	{
		GameContext _gc = GameContext.GetInstance;
		if(!_gc.isGameStart)
			return;
		
		if(_gc.stage == null)
			return;
		
		// Once all three icons are shown, the character is no longer queried.
		if(!keyGold.activeSelf || !keySilver.activeSelf || !keyBronze.activeSelf)
		{
			Character character = _gc.stage.mainCharacter;
			if(character == null)
				return;
			
			if(keyGold.activeSelf == false && character.IsGetKey(Character._getKey.GOLD))
			{
				keyGold.SetActive(true);
				fxFactory.CreateKeyEffect(keyGold.transform.position,Character._getKey.GOLD, 2);
			}	
			if(keySilver.activeSelf == false && character.IsGetKey(Character._getKey.SILVER))
			{
				keySilver.SetActive(true);
				fxFactory.CreateKeyEffect(keySilver.transform.position,Character._getKey.SILVER, 2);
			}
			if(keyBronze.activeSelf == false && character.IsGetKey(Character._getKey.BRONZE))
			{
				keyBronze.SetActive(true);
				fxFactory.CreateKeyEffect(keyBronze.transform.position,Character._getKey.BRONZE, 2);
			}
		}
		
	}
}
