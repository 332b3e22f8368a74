/*
 * Spawns effect prefabs by array index at a given position and swaps a bomb texture onto the
 * hero's renderers. The renderers it changes are the ones CreateHero in ObjectFactory assigns from
 * the costume.
 */
using UnityEngine;

public class FXFactory : MonoBehaviour
{
	public GameObject[] RoomObjectEffects;
	public GameObject[] RoomEffects;
	public GameObject[] InGameUIEffects;
	public GameObject[] MainMenuUIEffects;
	
	public Material[] RoomWalls;
	public Shader[] Shaders;

	public Texture BombTex;


	void Awake()
	{
		DontDestroyOnLoad (this);
	}


	public GameObject CreateKeyEffect(Vector3 createPosition, int keyType, int eventMode)
	{
		// Each key type has three effects, and eventMode picks one of them; keyType 2 with
		// eventMode 1 gives index 7.
		return Instantiate(RoomObjectEffects[3*keyType + eventMode], createPosition, Quaternion.identity) as GameObject;
	}

	public GameObject CreateExplodeToMarionetteEffect(Vector3 cretePosition)
	{
		return Instantiate(RoomObjectEffects[9], cretePosition, Quaternion.identity) as GameObject;
	}

	public void SetBlackenAnn()
	{
		GameContext context = GameContext.GetInstance;
		GameObject hero = context.stage.mainCharacter.gameObject;
		Character character = hero.GetComponent<Character>();

		// Two passes cover the body and eye renderers at both LOD levels.
		for(int i = 0; i < 2; ++i)
		{
			character.renderBody[i].material.SetTexture("_BombTex", BombTex);
			character.renderEye[i].material.SetTexture("_BombTex", BombTex);
		}
		character.renderFace.material.SetTexture("_BombTex", BombTex);
	}


} // Class FXFactory.
