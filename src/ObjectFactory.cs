/*
 * Builds heroes, marionettes, rooms, walls and room objects by copying prefabs, which come from
 * inspector arrays or are loaded lazily from Resources. Most creators first push z back by a
 * per-kind layer offset. They then place the copy at the requested position plus the prefab's own
 * position. Costume prefabs are looked up through costumeName and cached per costume, with
 * separate dictionaries for in-game and shop use, so InitCostumeName, run from Awake, must fill
 * costumeName before any hero is built. The object persists across scene loads, which keeps those
 * caches and the lazily filled CharacterCore slots alive. OnLevelWasLoaded refills RoomsObject
 * from Resources when it is empty in certain scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class ObjectFactory : MonoBehaviour
{
	public GameObject[] CharacterCore;
	public GameObject[] RoomComponent;
	public GameObject[] RoomsObject;
	public GameObject[] WodenDoll;
	public GameObject[] InappObject;
	/// <summary>
	/// Maps each costume to the Resources file name used in both the in-game and shop folders. A
	/// costume missing here makes the indexer throw KeyNotFoundException.
	/// </summary>
	private SortedDictionary<HeroCostume,string> costumeName = new SortedDictionary<HeroCostume,string>();
	/// <summary>
	/// In-game costume prefabs, filled on first request so each costume is loaded from Resources at
	/// most once.
	/// </summary>
	private SortedDictionary<HeroCostume, GameObject> IngameCostumes = new SortedDictionary<HeroCostume, GameObject>();
	private SortedDictionary<HeroCostume, GameObject> ShopCostumes = new SortedDictionary<HeroCostume, GameObject>();

	/// <summary>
	/// Depth offsets subtracted from z per object kind. With layer3 at 2, a hero requested at z 0
	/// is placed at z -2 plus the prefab's own z.
	/// </summary>
	private float layer1 = 0.0f;
	private float layer2 = 0.0f;
	private float layer3 = 2.0f;


	// 주인공 생성.
	public GameObject CreateHero(Vector3 position,HeroCostume setCostume = HeroCostume.DEFAULT , bool removeScript = false)
	{
		position.z -= layer3;
		// Slot 0 is filled from Resources on first use, and its animation sound events are set up
		// only then, so later heroes reuse the prepared prefab.
		if (CharacterCore[0] == null)
		{
			// 추후 캐릭터 원본 변경은 여기에서..
			CharacterCore[0] = Resources.Load("HeroCostume/InGame/Ann") as GameObject;
			AniTimeLineSound.SetAnimtationEvent(CharacterCore[0].transform.Find("ann_ani").animation, AniSoundEvent.AnimationModel.ANN);
		}
		
		// The prefab's own position is added as an offset, which keeps its authored placement
		// relative to the requested point.
		GameObject hero = Instantiate(CharacterCore[0], position + CharacterCore[0].transform.position, Quaternion.identity) as GameObject;
		Character character = hero.GetComponent<Character>();

		//동적 로딩으로 바꿈
		GameObject producer;


		// The costume prefab is loaded only on the first request for that costume; later calls
		// reuse the cached prefab.
		if (!IngameCostumes.TryGetValue(setCostume, out producer))
		{
			string resourcePath = "HeroCostume/InGame/" + costumeName[setCostume];
			producer = Resources.Load(resourcePath) as GameObject;
			IngameCostumes.Add(setCostume, producer);
		}


		// Each hero gets its own costume copy, and that copy's renderers and breath effect are
		// handed to the Character below.
		GameObject costume = Instantiate(producer) as GameObject;
		CostumeBody costumeBody = costume.GetComponent<CostumeBody>();

		Transform annBase = character.transform.Find("ann_ani");
		LODGroup annBaseLOD = annBase.GetComponent<LODGroup>();
		// LOD level 0 holds the first renderer of each pair and level 1 holds the second.
		LOD[] lods = new LOD[2];


		// Assign Hero's Mesh.
		character.renderBody[0] = costumeBody.RenderBody[0] as SkinnedMeshRenderer;
		character.renderBody[1] = costumeBody.RenderBody[1] as SkinnedMeshRenderer;
		character.renderEye[0] = costumeBody.RenderEye[0] as SkinnedMeshRenderer;
		character.renderEye[1] = costumeBody.RenderEye[1] as SkinnedMeshRenderer;
		character.renderFace = costumeBody.RendFace as SkinnedMeshRenderer;
		
		// Assign Hero Breath FX.
		character.breathFX = costumeBody.BreathFX;
		
		// Assign LOD-on-Static Mesh
		lods[0] = new LOD(0.25f,
		                  new Renderer[]{
			character.renderBody[0],
			character.renderEye[0],
			character.renderLamp[0],
			character.renderLampGlass[0]
		});
		// The lamp and lamp-glass renderers are not reassigned here, so they come from the hero
		// prefab itself. Unity shows level 0 while the hero fills more than 25% of the screen
		// height, switches to level 1 down to 1%, and culls the hero below that.
		lods[1] = new LOD(0.01f,
		                  new Renderer[]{
			character.renderBody[1],
			character.renderEye[1],
			character.renderLamp[1],
			character.renderLampGlass[1]});
		// SetLODS receives the costume renderers because the Character fields were pointed at them
		// before the arrays were built.
		annBaseLOD.SetLODS(lods);

		// Bounds are recalculated only after the costume is combined onto the base, so they cover
		// the combined meshes.
		costumeBody.CombineToCharacter(annBase);
		
		// Recalculate LOD-bound.
		annBaseLOD.RecalculateBounds();

		// Strips control so the hero serves only as a display model. Destroy takes effect at the
		// end of the frame, so character can still be used on the next line to reach the
		// CharacterController.
		if (removeScript)
		{
			Destroy(character);
			Destroy(character.GetComponent<CharacterController>());
		}

		return hero;
	}

	//의상용 캐릭터 구성 함수.
	public GameObject CreateCostumeShopHeroBody(HeroCostume setCostume)
	{
		GameObject producer;

		// This is the same per-costume lazy cache as in CreateHero, but it reads the shop folder
		// and uses its own dictionary.
		if (!ShopCostumes.TryGetValue(setCostume, out producer))
		{
			string resourcePath = "HeroCostume/ShopCostume/" + costumeName[setCostume];
			producer = Resources.Load(resourcePath) as GameObject;
			ShopCostumes.Add(setCostume, producer);
		}

		return Instantiate(producer) as GameObject;
	}

	//상점용으로 스티치 되어있던 캐릭터를 바디 오브젝트에 있는 것들을 퍼와서 캐릭터의 우상단에 붙여줌.
	public GameObject CreateHeroforCostumeShop(Vector3 setPosition,HeroCostume setCostume)
	{
		// Slot 2 holds the shop base model and is loaded on first use.
		if (CharacterCore[2] == null)
		{
			CharacterCore[2] = Resources.Load("HeroCostume/ShopCostume/ann") as GameObject;
		}

		GameObject shopHero = Instantiate(CharacterCore[2], setPosition, Quaternion.identity) as GameObject;
		// Naming the instance after the costume lets ChangeHeroCostume detect when the requested
		// costume is already shown.
		shopHero.name = setCostume.ToString();

		GameObject shopBody = CreateCostumeShopHeroBody(setCostume);
		shopBody.transform.parent = shopHero.transform;
		shopBody.transform.localPosition = Vector3.zero;
		
		// Reparenting removes each child from shopBody, so taking child 0 repeatedly moves every
		// child until none remain. The emptied body is then destroyed.
		while(shopBody.transform.GetChildCount() != 0)
		{
			shopBody.transform.GetChild(0).parent = shopHero.transform;
		}
		
		Destroy(shopBody);

		return shopHero;
	}

	public void ChangeHeroCostume(GameObject costume, HeroCostume setCostume)
	{
		// Returns early when the shown model already wears the requested costume.
		if(costume.name == setCostume.ToString())
			return;

		// Destroy is deferred to the end of the frame, so the old model's position is still
		// readable for the replacement. The new model is not returned.
		Destroy(costume);

		CreateHeroforCostumeShop(costume.transform.position, setCostume);
	}


	// 인형 캐릭터 생성.
	public GameObject CreateWodenDoll(Vector3 position)
	{
		// Slot 1 is filled from Resources on first use, and its animation sound events are set up
		// only then.
		if (CharacterCore[1] == null)
		{
			CharacterCore[1] = Resources.Load("marionette") as GameObject;
			AniTimeLineSound.SetAnimtationEvent(CharacterCore[1].transform.Find("marionette_ani").animation, AniSoundEvent.AnimationModel.MARIONETTE);
		}
		position.z -= layer3;
		// Raised 8.5 units; CreateWodenDollParts lowers its parts by the same 8.5.
		position.y += 8.5f;
		
		GameObject marion = CharacterCore[1];
		
		// Unlike the hero, the marionette keeps the prefab's rotation.
		return Instantiate(marion, position + marion.transform.position, marion.transform.rotation) as GameObject;
	}


	// 방 생성.
	public GameObject CreateRoom(Vector3 position)
	{
		GameObject room = Instantiate(RoomComponent[0], position, Quaternion.identity) as GameObject;
		
		return room;
	}

	// 방 벽 생성.
	public GameObject CreateRoomWall(int wallDir, RoomWallType wallType, Vector3 roomPosition)
	{
		GameObject obj = null;
		switch(wallType)
		{
		case RoomWallType.None:
			break;
		case RoomWallType.Gold:
		case RoomWallType.Crack:
		case RoomWallType.Collapse:
			// There are three wall prefabs per direction: the wall type's value plus three times
			// wallDir picks the slot, so wallDir 2 adds 6 to the type value.
			int wallIndex = (int)wallType + wallDir*3;
			obj = Instantiate(
				RoomComponent[wallIndex],
				roomPosition + RoomComponent[wallIndex].transform.position,
				RoomComponent[wallIndex].transform.rotation) as GameObject;
			break;
		case RoomWallType.Door:
		case RoomWallType.DoorGold:
		case RoomWallType.DoorSilver:
		case RoomWallType.DoorBronze:
			// Doors exist only for the right and left sides; other directions return null.
			if(wallDir == RoomConstants.RIGHT)
				obj = Instantiate(
					RoomComponent[13],
					roomPosition + RoomComponent[13].transform.position,
					RoomComponent[13].transform.rotation) as GameObject;
			else if(wallDir == RoomConstants.LEFT)
				obj = Instantiate(
					RoomComponent[14],
					roomPosition + RoomComponent[14].transform.position,
					RoomComponent[14].transform.rotation) as GameObject;

			// The subtraction below always gives plain Door lock type -1. The other door types get
			// their distance from Door minus one.
			if(obj != null)
			{
				// RoomWallType[4~7] -> lock type -1 (none), 0~2 (gold, silver, bronze)
				int lockType = (int)wallType - (int)RoomWallType.Door - 1;
				Door door = obj.GetComponent<Door>();
				door.InitLockType(lockType);
			}
			break;
		default:
			break;
		}

		// RoomWallType.None and any unlisted type return null.
		return obj;
	}

	// 방 체인 생성.
	public GameObject CreateRoomChainLock(Transform setRoom)
	{
		// The chain lock is parented to the room and centered on it, so it moves with the room.
		GameObject obj = Instantiate(RoomComponent[15]) as GameObject;
		obj.transform.parent = setRoom;
		obj.transform.localPosition = Vector3.zero;
		
		return obj;
	}


	// Position -> 중앙 좌표, isToolObject -> 툴 오브젝트 여부.
	// 오브젝트 생성.
	public GameObject CreateRoomObject(int objectID, Vector3 position, bool isToolObject = false)
	{
		// Splits the save-data ID into an object kind and a subtype, then creates the object
		// through the overload below.
		int subType = 0;
		RoomObject.ObjectType createObjectType = ObjectIDInSaveLoadData.ConvertDataIDToType(objectID, out subType);

		return CreateRoomObject(createObjectType, position, subType, isToolObject);
	}

	public GameObject CreateRoomObject(RoomObject.ObjectType createObjectType, Vector3 position, int subType = 0, bool isToolObject = false)
	{
		GameObject obj = null;
		
		// In these cases subType/10 is passed to SetSubType or picks a prefab, and subType%10
		// flags poison gas for ventilators. Key instead adds subType directly to its prefab slot.
		switch(createObjectType)
		{
		case RoomObject.ObjectType.Ladder:
			position.z -= layer2;
			obj = Instantiate(RoomsObject[11],
			                  position + RoomsObject[11].transform.position,
			                  RoomsObject[11].transform.rotation) as GameObject;
			break;
			
		case RoomObject.ObjectType.Exit:
			position.z -= layer1;
			obj = Instantiate(RoomsObject[10],
			                  position + RoomsObject[10].transform.position,
			                  RoomsObject[10].transform.rotation) as GameObject;
			break;
			
		case RoomObject.ObjectType.Phone:
			position.z -= layer2;

			GameObject producerPhone = RoomsObject[12];
			obj = Instantiate(producerPhone,
			                  position + producerPhone.transform.position,
			                  producerPhone.transform.rotation) as GameObject;
			obj.GetComponent<Phone>().SetSubType(subType/10);
			break;
			
		case RoomObject.ObjectType.Closet:
			position.z -= layer2;

			GameObject producerCloset = RoomsObject[1];
			obj = Instantiate(producerCloset,
			                  position + producerCloset.transform.position,
			                  producerCloset.transform.rotation) as GameObject;
			obj.GetComponent<Closet>().SetSubType(subType/10);
			break;
			
		case RoomObject.ObjectType.Mirror:
			position.z -= layer1;
			// The tens digit picks the mirror prefab, so subType 10 gives slot 8.
			GameObject producerMirror = RoomsObject[7 + subType/10];
			obj = Instantiate(producerMirror,
			                  position + producerMirror.transform.position,
			                  producerMirror.transform.rotation) as GameObject;
			break;
			
		case RoomObject.ObjectType.Ventilator:
			position.z -= layer2;

			GameObject producerVentilator = RoomsObject[13];
			obj = Instantiate(producerVentilator,
			                  position + producerVentilator.transform.position,
			                  producerVentilator.transform.rotation) as GameObject;
			obj.GetComponent<Ventilator>().SetSubType(subType/10);
			// A ones digit of 1 turns on poison gas. subType 21 sets subtype 2 with gas, and 20
			// sets subtype 2 without gas.
			if(subType%10 == 1)
				obj.GetComponent<Ventilator>().SetPoisonGas();

			// Remove Light.
			RemoveLightParts(obj);
			break;
			
		case RoomObject.ObjectType.Magnetic:
			position.z -= layer1;
			obj = Instantiate(RoomsObject[6],
			                  position + RoomsObject[6].transform.position,
			                  RoomsObject[6].transform.rotation) as GameObject;
			break;
			
		case RoomObject.ObjectType.Compass:
			position.z -= layer1;

			GameObject producer = RoomsObject[2];
			obj = Instantiate(producer,
			                  position + producer.transform.position,
			                  producer.transform.rotation) as GameObject;
			obj.GetComponent<Compass>().SetSubType(subType/10);
			break;
			
		case RoomObject.ObjectType.Bomb:
			position.z -= layer2;
			obj = Instantiate(RoomsObject[0],
			                  position + RoomsObject[0].transform.position,
			                  RoomsObject[0].transform.rotation) as GameObject;
			break;
			
		case RoomObject.ObjectType.Key:
			position.z -= layer3;

			// Key prefabs start at slot 3 and subType is added unscaled, so subType 1 gives slot
			// 4.
			GameObject producerKey = RoomsObject[3 + subType];
			obj = Instantiate(producerKey,
			                  position + producerKey.transform.position,
			                  producerKey.transform.rotation) as GameObject;
			break;

		case RoomObject.ObjectType.VentilatorSwitch:
			// 환풍구 조작 스위치.
			position.z -= layer2 - 2.8f;

			// The z step above subtracts layer2 minus 2.8. With layer2 at 0, that moves the switch
			// 2.8 units toward positive z instead of pushing it back.
			GameObject producerVentSwitch = RoomsObject[14];
			obj = Instantiate(producerVentSwitch,
			                  position + producerVentSwitch.transform.position,
			                  producerVentSwitch.transform.rotation) as GameObject;
			obj.GetComponent<VentilatorSwitch>().SetSubType(subType/10);
			break;

		// Map items get no layer offset and are placed at the given depth plus the prefab's own
		// position.
		case RoomObject.ObjectType.MapItem_Bomb:
			// 지도 폭탄 생성.
			GameObject producerBomb = RoomsObject[15];
			obj = Instantiate(producerBomb,
			                  position + producerBomb.transform.position,
			                  producerBomb.transform.rotation) as GameObject;
			break;

		case RoomObject.ObjectType.MapItem_CellPhone:
			// 지도 핸드폰 생성.
			GameObject producerCell = RoomsObject[16];
			obj = Instantiate(producerCell,
			                  position + producerCell.transform.position,
			                  producerCell.transform.rotation) as GameObject;
			break;
			
		default:
			break;
		}
		
		// 툴 오브젝트로 사용할 시
		if(isToolObject && obj != null)
		{
			// 마우스 이동 오브젝트 스크립트 부착.
			obj.AddComponent<MouseMoveObject>();
			
			//오브젝트 트리거 처리 부착.
			Rigidbody rigidbody = obj.AddComponent<Rigidbody>();
			// A kinematic body without gravity lets the trigger collider report contacts while the
			// object stays out of physics simulation.
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
			obj.collider.enabled = true;
			obj.collider.isTrigger = true;
		}
		
		// Unlisted kinds return null, and the tool setup is skipped for them.
		return obj;
	}

	public GameObject CreateWodenDollParts(Vector3 position, int type)
	{
		// Parts are pushed back by layer3 and lowered 8.5 units, then shifted sideways by type.
		position.z -= layer3;
		position.y -= 8.5f;
		
		// Types 0 to 5 spread the parts across x from -5 to +5. Any other type gets no shift but
		// still indexes WodenDoll.
		switch(type){
			case 0:
				position.x += -3;
			break;
			
			case 1:
				position.x += 5;
			break;
			
			case 2:
				position.x += 3;
			break;
			
			case 3:
				position.x += -5;
			break;
			
			case 4:
				position.x += 1;
			break;
			
			case 5:
				position.x += -1;
			break;
		}

		GameObject producer = WodenDoll[type];
		GameObject dollPart = Instantiate(producer,
		                                  position + producer.transform.position,
		                                  producer.transform.rotation) as GameObject;
		RemoveLightParts(dollPart);

		return dollPart;
	}

	//LOD가 사용하고 있는 Highlight 대신 Lightning 부분을 끔.
	public void RemoveLightParts(GameObject obj)
	{
		// GetComponentsInChildren includes obj itself and, by default, only active children, so
		// inactive highlight planes keep their current state.
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		foreach(Renderer each in renderers)
		{
			if(each.gameObject.name.Equals("highlightplane"))//이름을 바꿔버리면 이 부분이 깨짐.
			{
				each.enabled = false;
			}
		}
	}



	public GameObject CreateCellPhone(Vector3 position, bool isToolObject = false)
	{
		GameObject producer = InappObject[1];
		
		GameObject instance = Instantiate(producer,
		                  position + producer.transform.position,
		                  producer.transform.rotation) as GameObject;
		// Unlike tool room objects, this collider is enabled but not set as a trigger.
		if(isToolObject)
		{
			instance.collider.enabled = true;
			instance.AddComponent<MouseMoveObject>();
			Rigidbody rigidbody = instance.AddComponent<Rigidbody>();
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
		}
		
		return instance;
	}
	
	public GameObject CreatePotableMagnet(Vector3 position)
	{
		GameObject producer = InappObject[0];
		
		GameObject instance = Instantiate(producer,
		                  position + producer.transform.position,
		                  producer.transform.rotation) as GameObject;
		
		return instance;
	}
	
	void InitCostumeName()
	{
		//추후 의상이 추가되면 이 곳에서 Resources를 가리키는 문자열을 추가해줄것.
		//가급적이면 Default는 가장 앞에 ANY는 가장 뒤에 추가하여 주세요.
		
		//Enum Type , Resource Path
		costumeName.Add(HeroCostume.DEFAULT,			"pajamas");
		costumeName.Add(HeroCostume.ENGINEER,			"engineer");
		costumeName.Add(HeroCostume.HIGHSCHOOLGIRL,		"student");
		costumeName.Add(HeroCostume.THIEF,				"thief");
		costumeName.Add(HeroCostume.ANGEL,				"angel");
		costumeName.Add(HeroCostume.MILITARYGIRL,		"army");
		costumeName.Add(HeroCostume.SCIENTIST,			"scientist");
		costumeName.Add(HeroCostume.MARINE,				"sailor");
		costumeName.Add(HeroCostume.SPECIALAGENT,		"spy");
	}
	
	/// <summary>
	/// Fills costumeName before any creator can run, since the costume lookups depend on it.
	/// Persisting across scenes keeps the caches.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		InitCostumeName();
	}

	void OnLevelWasLoaded(int level) {
		// 툴의 NavMeshGenerator에 대한 맵 동적 로딩은 제외 <<<
		if(Application.loadedLevelName == "Intro" || Application.loadedLevelName == "Intro_Baked" || Application.loadedLevelName == "MapTool")
		{
			// Only an empty array is refilled, so prefabs assigned in the inspector are kept. The
			// loaded order decides which prefab each fixed slot index refers to.
			if(RoomsObject.Length == 0)
			{
				RoomsObject = Resources.LoadAll("IngameObject").Cast<GameObject>().ToArray();
			}
		}
	}
} // Class ObjectFactory.
