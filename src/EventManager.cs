/*
 * Loads the scripted events for the current level from text held by GameContext, then drives them
 * every frame. Awake calls SetEventData, which picks a sub-map and passes it to SetEvent. SetEvent
 * parses the matching level's key=value fields into levelEvent, a Room2LevelEvent whose events
 * each hold a list of Room2Action. Update runs CreatEvent, which walks the uncleared events in
 * order and uses each event's name to decide whether to call its handler this frame. ResetEvent
 * clears the run-time flags, so the parsed data can be played again without parsing it a second
 * time.
 */
using System;
using UnityEngine;

public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Set to null at the start of SetEvent and created only when a level block matching
	/// ThemeLevel*100+stageLevel is found; while it is null, CreatEvent and ResetEvent do nothing.
	/// </summary>
	public Room2LevelEvent levelEvent;

	public Talk_Bubble talkBubbleScript;

	private InGameUIControl uiControl;

	private bool m_IsWoodenDollDead;

	/// <summary>
	/// Raw event text for the current sub-map; SetEvent splits it into lines and then into
	/// comma-separated fields.
	/// </summary>
	private string contents;

	/// <summary>
	/// Raw script text; the pieces between '*' characters are looked up by an action's ScriptIndex.
	/// </summary>
	private string scripts;

	public bool IsWoodenDollDead
	{
		get
		{
			return this.m_IsWoodenDollDead;
		}
		set
		{
			this.m_IsWoodenDollDead = value;
		}
	}

	/// <summary>
	/// When the stage is not a GameField, sub-map 1 is used, which SetEvent turns into event data
	/// index 0.
	/// </summary>
	public void SetEventData()
	{
		GameField gameField = GameContext.GetInstance.stage as GameField;
		if (gameField != null)
		{
			this.SetEvent(gameField.mapSubType);
		}
		else
		{
			this.SetEvent(1);
		}
	}

	/// <summary>
	/// Parsing in Awake makes levelEvent ready before Start runs and before the first Update calls
	/// CreatEvent.
	/// </summary>
	private void Awake()
	{
		this.SetEventData();
	}

	private void Start()
	{
		// Both lookups are by object name, so the scene must contain objects called "talk_bubble"
		// and "UI" when Start runs.
		this.talkBubbleScript = GameObject.Find("talk_bubble").GetComponent<Talk_Bubble>();
		this.uiControl = GameObject.Find("UI").GetComponentInChildren<InGameUIControl>();
	}

	private void Update()
	{
		this.CreatEvent();
	}

	/// <summary>
	/// Returns the parsed events to their unplayed state so the level can be replayed; nothing is
	/// done when no level was parsed.
	/// </summary>
	public void ResetEvent()
	{
		if (this.levelEvent == null)
		{
			return;
		}
		GameContext gc = GameContext.GetInstance;
		int themeLevel = gc.ThemeLevel;
		int levelIndex = gc.stageLevel;
		// Builds the same key as SetEvent, for example theme 2 and stage 5 give 205; a theme
		// outside 1 to 4 leaves the bare stage number.
		switch (themeLevel)
		{
		case 1:
			levelIndex += 100;
			break;
		case 2:
			levelIndex += 200;
			break;
		case 3:
			levelIndex += 300;
			break;
		case 4:
			levelIndex += 400;
			break;
		}
		if (this.levelEvent.levelIndex == levelIndex)
		{
			// The last array slot is the spare one left empty by SetEvent's EventEnd handling, so
			// the loop stops before it.
			for (int i = 0; i < this.levelEvent.events.Length - 1; i++)
			{
				// Restores isAfterDialog to the value SetEvent gave it, so dialog-driven events
				// can fire again after the reset.
				if (this.levelEvent.events[i].eventName.Equals("onDialogFinished"))
				{
					this.levelEvent.events[i].isAfterDialog = true;
				}
				else
				{
					this.levelEvent.events[i].isAfterDialog = false;
				}
				this.levelEvent.events[i].isEventClear = false;
				this.levelEvent.events[i].eventStart = false;
				this.levelEvent.events[i].isEvent = false;
				// Skips the spare trailing action slot, for the same reason as the events loop.
				for (int j = 0; j < this.levelEvent.events[i].actions.Length - 1; j++)
				{
					this.levelEvent.events[i].actions[j].isAction = false;
					this.levelEvent.events[i].actions[j].loopCount = 0;
					this.levelEvent.events[i].actions[j].isTargetSelected = false;
				}
			}
		}
		// Reached only when levelEvent exists, because of the early return above.
		this.IsWoodenDollDead = false;
	}

	/// <summary>
	/// Runs every frame. Each uncleared event, in array order, gets its trigger checked by name,
	/// and its handler is called when that event's conditions hold.
	/// </summary>
	private void CreatEvent()
	{
		GameContext gc = GameContext.GetInstance;
		if (gc.isGameStart)
		{
			RoomManager roomManager = RoomManager.GetInstance;
			Character character = null;
			if (gc.stage != null)
			{
				character = gc.stage.mainCharacter;
			}
			// No events run while the main character is dead or dying.
			if (character.State == CharacterState.Dead || character.State == CharacterState.Die)
			{
				return;
			}
			Room focusRoom = roomManager.GetFocusRoom();
			int levelIndex = gc.stageLevel;
			// Nothing fires while the in-game UI reports that it is hidden.
			if (this.uiControl != null && this.uiControl.GetHideState())
			{
				return;
			}
			// Level key, for example ThemeLevel 3 and stageLevel 2 give 302; it must equal the
			// LevelIndex parsed from the event text.
			levelIndex += gc.ThemeLevel * 100;
			if (this.levelEvent != null && levelIndex == this.levelEvent.levelIndex)
			{
				// Stops before the spare empty slot at the end of the events array.
				for (int i = 0; i < this.levelEvent.events.Length - 1; i++)
				{
					if (!this.levelEvent.events[i].isEventClear)
					{
						// If the next real event has already started or cleared, this one is
						// marked cleared and the frame ends, so skipped events never block the
						// chain.
						if (i + 1 < this.levelEvent.events.Length - 1)
						{
							if (this.levelEvent.events[i + 1].isEventClear || this.levelEvent.events[i + 1].eventStart)
							{
								this.levelEvent.events[i].isEventClear = true;
								return;
							}
						}
						// A prevEventNum of -1 means there is no prerequisite; an uncleared
						// prerequisite ends the scan for this frame, so later events wait too.
						if (this.levelEvent.events[i].prevEventNum != -1)
						{
							if (!this.levelEvent.events[this.levelEvent.events[i].prevEventNum].isEventClear)
							{
								break;
							}
						}
						// Handlers are chosen by the eventName text parsed from the event data; a
						// name that matches no case makes the event do nothing.
						switch (this.levelEvent.events[i].eventName)
						{
						case "onAnneMoved":
							if (!this.levelEvent.events[i].isEvent && focusRoom != null)
							{
								this.levelEvent.events[i].onAnneMoved();
							}
							break;
						case "onObjectUse":
						{
							// The object name is derived from the character's current state, and
							// names set later override earlier ones.
							string objectName = null;
							if (character != null)
							{
								// ClosetLeave gives Closet, CallPutDown gives Phone, Ladder gives
								// Ladder, Magnetic gives Magnetic, Ventilation gives
								// Ventilator_Switch and CompassJump gives Compass; any other state
								// leaves null.
								CharacterState state = character.State;
								if (state != CharacterState.ClosetLeave)
								{
									if (state != CharacterState.CallPutDown)
									{
										if (state != CharacterState.Ladder)
										{
											if (state != CharacterState.Magnetic)
											{
												if (state != CharacterState.Ventilation)
												{
													if (state == CharacterState.CompassJump)
													{
														objectName = "Compass";
													}
												}
												else
												{
													objectName = "Ventilator_Switch";
												}
											}
											else
											{
												objectName = "Magnetic";
											}
										}
										else
										{
											objectName = "Ladder";
										}
									}
									else
									{
										objectName = "Phone";
									}
								}
								else
								{
									objectName = "Closet";
								}
								// Bomb use overrides the state-based name, for example Ladder
								// becomes Bomb.
								if (gc.AnnBombUse)
								{
									objectName = "Bomb";
								}
								// Holding any of the gold, silver or bronze keys overrides
								// everything else, so Ladder with a bomb in use and a gold key
								// gives Key.
								if (character.IsGetKey(Character._getKey.GOLD) || character.IsGetKey(Character._getKey.SILVER) || character.IsGetKey(Character._getKey.BRONZE))
								{
									objectName = "Key";
								}
								// The handler receives the name, which may be null, only while the
								// event has not yet triggered and a room has focus.
								if (!this.levelEvent.events[i].isEvent && focusRoom != null)
								{
									this.levelEvent.events[i].OnObjectUse(objectName);
									objectName = null;
								}
							}
							break;
						}
						case "onRoomMoved":
							if (!this.levelEvent.events[i].isEvent && focusRoom != null)
							{
								// A non-negative prevEventNum requires that event to be cleared
								// before OnRoomMoved runs; a negative one lets it run straight
								// away.
								if (this.levelEvent.events[i].prevEventNum >= 0)
								{
									if (this.levelEvent.events[this.levelEvent.events[i].prevEventNum].isEventClear)
									{
										this.levelEvent.events[i].OnRoomMoved();
									}
								}
								else
								{
									this.levelEvent.events[i].OnRoomMoved();
								}
							}
							break;
						case "onLampUse":
						{
							// A release of the left mouse button is cast as a ray from the UI
							// camera, hitting only the UI3 layer within the camera's near-to-far
							// span.
							if (Input.GetMouseButtonUp(0))
							{
								Camera uiCamera = GameObject.Find("UI").GetComponentInChildren<Camera>();
								Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);
								RaycastHit raycastHit;
								if (Physics.Raycast(ray, out raycastHit, uiCamera.far - uiCamera.near, 1 << LayerMask.NameToLayer("UI3")))
								{
									if (raycastHit.transform.gameObject != null)
									{
										// Only a hit on a collider tagged UI_Lamp marks the event
										// as triggered.
										if (raycastHit.collider.tag == "UI_Lamp")
										{
											if (!this.levelEvent.events[i].isEvent)
											{
												this.levelEvent.events[i].isEvent = true;
											}
										}
									}
								}
							}
							// Once triggered, OnLampUse is called on every frame while a room has
							// focus, not just on the click frame.
							if (this.levelEvent.events[i].isEvent && focusRoom != null)
							{
								this.levelEvent.events[i].OnLampUse();
							}
							break;
						}
						case "onDollCombine":
						{
							if (!this.levelEvent.events[i].isEvent)
							{
								// With no doll body on the stage, the part count is taken as 6;
								// otherwise it is read from the spawned wodenDollBody(Clone)
								// object.
								int partCount = 0;
								if (gc.stage.dollBody != null)
								{
									WodenDollBody dollBody = GameObject.Find("wodenDollBody(Clone)").GetComponentInChildren<WodenDollBody>();
									partCount = dollBody.GetPartCount();
								}
								else
								{
									partCount = 6;
								}
								// A coroutine starts when the doll's initial animation has not
								// begun at the focus room's position, and another when a doll body
								// exists, so both can start in the same frame.
								if (focusRoom != null)
								{
									if (!gc.stage.IsWoodenDollStartInitialAnimation(focusRoom.positionX, focusRoom.positionY))
									{
										base.StartCoroutine(this.levelEvent.events[i].OnDollCombine(partCount));
									}
									if (gc.stage.dollBody != null)
									{
										base.StartCoroutine(this.levelEvent.events[i].OnDollCombine(partCount));
									}
								}
							}
							break;
						}
						case "onDollDead":
							if (!this.levelEvent.events[i].isEvent)
							{
								this.levelEvent.events[i].OnDollDead();
							}
							break;
						case "onDialogFinished":
							// isAfterDialog is set by SetEvent and ResetEvent for onDialogFinished
							// events; the handler also waits until the talk bubble reports that
							// its dialog has finished.
							if (this.levelEvent.events[i].isAfterDialog)
							{
								if (this.talkBubbleScript.GetDialogFinished())
								{
									int prevEventNum = this.levelEvent.events[i].prevEventNum;
									int prevActionNum = this.levelEvent.events[i].prevActionNum;
									if (focusRoom != null)
									{
										// The whole levelEvent is passed, with the prerequisite
										// event and action numbers, so the handler can reach that
										// other event's action.
										this.levelEvent.events[i].OnDialogFinished(this.levelEvent, prevEventNum, prevActionNum);
									}
								}
							}
							break;
						case "onRoomMoveSelf":
							if (!this.levelEvent.events[i].isEvent)
							{
								this.levelEvent.events[i].OnRoomMoveSelf();
							}
							break;
						// Fires only while GameContext marks an in-app item event as started, and
						// passes the item that was used with a count of 1.
						case "onItemUse":
							if (focusRoom != null)
							{
								if (gc.iapEventStart)
								{
									this.levelEvent.events[i].onItemUse(gc.usedIapItem, 1);
								}
							}
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Parses the event text for the given sub-map (sub-map 1 reads index 0) and keeps only the
	/// block of the level whose LevelIndex equals ThemeLevel*100+stageLevel.
	/// </summary>
	private void SetEvent(int subMap)
	{
		GameContext gc = GameContext.GetInstance;
		this.contents = gc.eventData.GetEventData(subMap - 1);
		this.scripts = gc.eventData.GetsSripts();
		// Script texts are addressed by position, for example scripts "a*b*c" with ScriptIndex=1
		// give "b".
		string[] scriptTexts = this.scripts.Split('*');
		bool inLevel = false;
		int eventIndex = 0;
		int actionIndex = 0;
		this.levelEvent = null;
		// Each line holds comma-separated key=value fields; eventIndex and actionIndex track which
		// event and action the fields fill.
		string[] lines = this.contents.Split('\n');
		foreach (string line in lines)
		{
			// The level test runs before the fields are read, so the matching LevelIndex line is
			// itself parsed, which creates levelEvent.
			if (line.StartsWith("LevelIndex"))
			{
				string[] keyValue = line.Split('=');
				if (gc.ThemeLevel * 100 + gc.stageLevel == int.Parse(keyValue[1]))
				{
					inLevel = true;
				}
			}
			if (inLevel)
			{
				string[] fields = line.Split(',');
				// Keys are matched by prefix in the order of this chain; a field that matches no
				// key is ignored.
				foreach (string field in fields)
				{
					// Creates the level container on its first LevelIndex field; later fields
					// assume it exists.
					if (field.StartsWith("LevelIndex"))
					{
						if (this.levelEvent == null)
						{
							this.levelEvent = new Room2LevelEvent();
						}
						string[] keyValue = field.Split('=');
						this.levelEvent.levelIndex = int.Parse(keyValue[1]);
					}
					else if (field.StartsWith("*EventIndex"))
					{
						// The event object is created lazily at its *EventIndex field, so an
						// event's other fields must come after that field.
						if (this.levelEvent.events[eventIndex] == null)
						{
							this.levelEvent.events[eventIndex] = new RoomsEvent();
						}
						string[] keyValue = field.Split('=');
						this.levelEvent.events[eventIndex].eventIndex = int.Parse(keyValue[1]);
					}
					else if (field.StartsWith("EventName"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							this.levelEvent.events[eventIndex].eventName = keyValue[1];
							// Events named onDialogFinished wait for a finished dialog before they
							// can fire in CreatEvent.
							if (keyValue[1].StartsWith("onDialogFinished"))
							{
								this.levelEvent.events[eventIndex].isAfterDialog = true;
							}
							else
							{
								this.levelEvent.events[eventIndex].isAfterDialog = false;
							}
						}
					}
					else if (field.StartsWith("PrevEventNum"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							this.levelEvent.events[eventIndex].prevEventNum = int.Parse(keyValue[1]);
						}
					}
					else if (field.StartsWith("PrevActionNum"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							this.levelEvent.events[eventIndex].prevActionNum = int.Parse(keyValue[1]);
						}
					}
					else if (field.StartsWith("TargetRoom"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							this.levelEvent.events[eventIndex].targetRoomID = int.Parse(keyValue[1]);
						}
					}
					else if (field.StartsWith("EventPos"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							// Event positions are two space-separated integers, for example "3 4"
							// gives (3, 4).
							string[] coords = keyValue[1].Split(' ');
							this.levelEvent.events[eventIndex].goalPos.x = (float)int.Parse(coords[0]);
							this.levelEvent.events[eventIndex].goalPos.y = (float)int.Parse(coords[1]);
						}
					}
					else if (field.StartsWith("ObjectType"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							this.levelEvent.events[eventIndex].objType = keyValue[1];
						}
					}
					else if (field.StartsWith("IAPItem"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							// Event item names map to IAPItem values, with MasterKey giving
							// Masterkey; any unknown name becomes NoItem.
							switch (keyValue[1])
							{
							case "RemoteGear":
								this.levelEvent.events[eventIndex].iapItemType = IAPItem.RemoteGear;
								break;
							case "Phone":
								this.levelEvent.events[eventIndex].iapItemType = IAPItem.Phone;
								break;
							case "MasterKey":
								this.levelEvent.events[eventIndex].iapItemType = IAPItem.Masterkey;
								break;
							case "Bomb":
								this.levelEvent.events[eventIndex].iapItemType = IAPItem.Bomb;
								break;
							case "Bless":
								this.levelEvent.events[eventIndex].iapItemType = IAPItem.Bless;
								break;
							case "Magnet":
								this.levelEvent.events[eventIndex].iapItemType = IAPItem.Magnetic;
								break;
							case "Compass":
								this.levelEvent.events[eventIndex].iapItemType = IAPItem.Compass;
								break;
							default:
								this.levelEvent.events[eventIndex].iapItemType = IAPItem.NoItem;
								break;
							}
						}
					}
					else if (field.StartsWith("PhoneOrder"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							this.levelEvent.events[eventIndex].iapItemUseOrder = int.Parse(keyValue[1]);
						}
					}
					else if (field.StartsWith("Actions"))
					{
						if (this.levelEvent != null)
						{
							if (this.levelEvent.events[eventIndex] != null)
							{
								// The action object is created lazily at its Actions field, so the
								// action's other fields must come after it.
								if (this.levelEvent.events[eventIndex].actions[actionIndex] == null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex] = new Room2Action();
								}
								string[] keyValue = field.Split('=');
								if (keyValue[1] != "null")
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].name = keyValue[1];
								}
							}
						}
					}
					else if (field.StartsWith("Target"))
					{
						// Reached only by fields that no earlier branch matched, so TargetRoom
						// fields never land here; placing this test above TargetRoom would send
						// them to actor.
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].actor = keyValue[1];
								}
							}
						}
					}
					else if (field.StartsWith("GuideType"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].guideType = keyValue[1];
								}
							}
						}
					}
					else if (field.StartsWith("GuidePos"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							// Guide positions are parsed with the invariant culture, so "1.5 2"
							// gives (1.5, 2) in every locale.
							string[] coords = keyValue[1].Split(' ');
							this.levelEvent.events[eventIndex].actions[actionIndex].guideTarget.x = float.Parse(coords[0], System.Globalization.CultureInfo.InvariantCulture);
							this.levelEvent.events[eventIndex].actions[actionIndex].guideTarget.y = float.Parse(coords[1], System.Globalization.CultureInfo.InvariantCulture);
						}
					}
					else if (field.StartsWith("ActionObjectType"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].objType = keyValue[1];
								}
							}
						}
					}
					else if (field.StartsWith("ActionIAPItem"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									// Action item names differ from the event ones: Key maps to
									// Masterkey, and an unknown name leaves the field unchanged.
									switch (keyValue[1])
									{
									case "RemoteGear":
										this.levelEvent.events[eventIndex].actions[actionIndex].iapItem = IAPItem.RemoteGear;
										break;
									case "Phone":
										this.levelEvent.events[eventIndex].actions[actionIndex].iapItem = IAPItem.Phone;
										break;
									case "Bomb":
										this.levelEvent.events[eventIndex].actions[actionIndex].iapItem = IAPItem.Bomb;
										break;
									case "Bless":
										this.levelEvent.events[eventIndex].actions[actionIndex].iapItem = IAPItem.Bless;
										break;
									case "Magnet":
										this.levelEvent.events[eventIndex].actions[actionIndex].iapItem = IAPItem.Magnetic;
										break;
									case "Key":
										this.levelEvent.events[eventIndex].actions[actionIndex].iapItem = IAPItem.Masterkey;
										break;
									case "Compass":
										this.levelEvent.events[eventIndex].actions[actionIndex].iapItem = IAPItem.Compass;
										break;
									}
								}
							}
						}
					}
					else if (field.StartsWith("ActionRoom"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].targetRoomID = int.Parse(keyValue[1]);
								}
							}
						}
					}
					else if (field.StartsWith("ScriptIndex"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].scriptIndex = int.Parse(keyValue[1]);
									// The index must fall within the '*'-separated script pieces,
									// or the lookup throws.
									this.levelEvent.events[eventIndex].actions[actionIndex].scriptContent = scriptTexts[this.levelEvent.events[eventIndex].actions[actionIndex].scriptIndex];
								}
							}
						}
					}
					else if (field.StartsWith("Loop"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].loopState = int.Parse(keyValue[1]);
								}
							}
						}
					}
					else if (field.StartsWith("Time"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].time = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
								}
							}
						}
					}
					else if (field.StartsWith("AniType"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].actions[actionIndex].aniType = keyValue[1];
								}
							}
						}
					}
					else if (field.StartsWith("WodenDollPart"))
					{
						string[] keyValue = field.Split('=');
						if (keyValue[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[eventIndex] != null)
								{
									this.levelEvent.events[eventIndex].eventPartsNum = int.Parse(keyValue[1]);
								}
							}
						}
					}
					else if (field.StartsWith("ActionEnd"))
					{
						// Advances to the next action and grows the scriptTexts so a slot always exists
						// for it; this is why actions end with one unused slot.
						actionIndex++;
						if (this.levelEvent != null)
						{
							if (this.levelEvent.events[eventIndex] != null)
							{
								// Grows the actions array one slot at a time, leaving the new
								// trailing slot for the next action.
								if (actionIndex >= this.levelEvent.events[eventIndex].actions.Length)
								{
									Array.Resize<Room2Action>(ref this.levelEvent.events[eventIndex].actions, actionIndex + 1);
								}
							}
						}
					}
					else if (field.StartsWith("EventEnd"))
					{
						// Moves to the next event, restarting action numbering at 0, and grows the
						// events scriptTexts to keep one spare slot.
						eventIndex++;
						actionIndex = 0;
						if (this.levelEvent != null)
						{
							if (eventIndex >= this.levelEvent.events.Length)
							{
								Array.Resize<RoomsEvent>(ref this.levelEvent.events, eventIndex + 1);
							}
						}
					}
					else if (field.StartsWith("LevelEnd"))
					{
						// Parsing stops at the end of the matched level block, so later levels in
						// the text are never read.
						eventIndex = 0;
						actionIndex = 0;
						inLevel = false;
						return;
					}
				}
			}
		}
	}
}
