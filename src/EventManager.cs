using System;
using UnityEngine;

public class EventManager : MonoBehaviour
{
	public Room2LevelEvent levelEvent;

	public Talk_Bubble talkBubbleScript;

	private InGameUIControl uiControl;

	private bool m_IsWoodenDollDead;

	private string contents;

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

	private void Awake()
	{
		this.SetEventData();
	}

	private void Start()
	{
		this.talkBubbleScript = GameObject.Find("talk_bubble").GetComponent<Talk_Bubble>();
		this.uiControl = GameObject.Find("UI").GetComponentInChildren<InGameUIControl>();
	}

	private void Update()
	{
		this.CreatEvent();
	}

	public void ResetEvent()
	{
		if (this.levelEvent == null)
		{
			return;
		}
		GameContext gc = GameContext.GetInstance;
		int themeLevel = gc.ThemeLevel;
		int levelIndex = gc.stageLevel;
		// Builds the same level index that SetEvent matched, theme times 100 plus stage level;
		// theme 2, stage 7 gives 207. Themes outside 1 to 4 add nothing here, while CreatEvent and
		// SetEvent always add ThemeLevel * 100.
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
			// The loop stops one short of the array length: the last slot is the spare that
			// "EventEnd" parsing appends, so only filled events are reset.
			for (int i = 0; i < this.levelEvent.events.Length - 1; i++)
			{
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
				// Actions are likewise sized one past the last parsed action by "ActionEnd", so
				// the final slot is skipped.
				for (int j = 0; j < this.levelEvent.events[i].actions.Length - 1; j++)
				{
					this.levelEvent.events[i].actions[j].isAction = false;
					this.levelEvent.events[i].actions[j].loopCount = 0;
					this.levelEvent.events[i].actions[j].isTargetSelected = false;
				}
			}
		}
		// Cleared even when the loaded level does not match, so a doll death never carries over
		// into the next attempt.
		this.IsWoodenDollDead = false;
	}

	/// <summary>
	/// Runs every frame. Events are checked in file order, and an event whose prevEventNum names an
	/// uncleared event stops the scan, so later events wait for their predecessor.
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
			// Nothing fires while the heroine is dead or dying.
			if (character.State == CharacterState.Dead || character.State == CharacterState.Die)
			{
				return;
			}
			Room focusRoom = roomManager.GetFocusRoom();
			int levelIndex = gc.stageLevel;
			// While the in-game UI reports it is hidden, no trigger is checked.
			if (this.uiControl != null && this.uiControl.GetHideState())
			{
				return;
			}
			levelIndex += gc.ThemeLevel * 100;
			if (this.levelEvent != null && levelIndex == this.levelEvent.levelIndex)
			{
				for (int i = 0; i < this.levelEvent.events.Length - 1; i++)
				{
					if (!this.levelEvent.events[i].isEventClear)
					{
						// If the next real event has already started or cleared, this one is
						// marked cleared and the rest of this frame is skipped, so a stale event
						// cannot block the chain.
						if (i + 1 < this.levelEvent.events.Length - 1)
						{
							if (this.levelEvent.events[i + 1].isEventClear || this.levelEvent.events[i + 1].eventStart)
							{
								this.levelEvent.events[i].isEventClear = true;
								return;
							}
						}
						if (this.levelEvent.events[i].prevEventNum != -1)
						{
							if (!this.levelEvent.events[this.levelEvent.events[i].prevEventNum].isEventClear)
							{
								break;
							}
						}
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
							string objectName = null;
							if (character != null)
							{
								// Maps the heroine's current interaction state to the object name
								// the event compares against. Bomb use and then holding any of
								// keys 0 to 2 override it in that order, so a held key wins over
								// everything.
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
								if (gc.AnnBombUse)
								{
									objectName = "Bomb";
								}
								if (character.IsGetKey(Character._getKey.GOLD) || character.IsGetKey(Character._getKey.SILVER) || character.IsGetKey(Character._getKey.BRONZE))
								{
									objectName = "Key";
								}
								if (!this.levelEvent.events[i].isEvent && focusRoom != null)
								{
									this.levelEvent.events[i].OnObjectUse(objectName);
									// Only reached when the event is not yet active and a room has
									// focus; otherwise OnObjectUse is not called this frame.
									objectName = null;
								}
							}
							break;
						}
						case "onRoomMoved":
							if (!this.levelEvent.events[i].isEvent && focusRoom != null)
							{
								// A non-negative prevEventNum additionally requires that event to
								// be cleared before the room-move trigger runs.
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
							// A lamp tap is detected by a ray from the UI camera on mouse-up,
							// limited to the "UI3" layer and to colliders tagged "UI_Lamp". The
							// ray length is the distance between the near and far clip planes.
							if (Input.GetMouseButtonUp(0))
							{
								Camera uiCamera = GameObject.Find("UI").GetComponentInChildren<Camera>();
								Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);
								RaycastHit raycastHit;
								if (Physics.Raycast(ray, out raycastHit, uiCamera.far - uiCamera.near, 1 << LayerMask.NameToLayer("UI3")))
								{
									if (raycastHit.transform.gameObject != null)
									{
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
							// Once armed by a tap, OnLampUse keeps being called each frame while a
							// room has focus.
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
								// Part count comes from the spawned doll body when one exists;
								// with no doll body the count is taken as 6.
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
								if (focusRoom != null)
								{
									if (!gc.stage.IsWoodenDollStartInitialAnimation(focusRoom.positionX, focusRoom.positionY))
									{
										// Both conditions can hold at once, in which case two
										// OnDollCombine coroutines start in the same frame.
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
							// isAfterDialog is set at load and by ResetEvent only for
							// "onDialogFinished" events.
							if (this.levelEvent.events[i].isAfterDialog)
							{
								if (this.talkBubbleScript.GetDialogFinished())
								{
									int prevEventNum = this.levelEvent.events[i].prevEventNum;
									int prevActionNum = this.levelEvent.events[i].prevActionNum;
									if (focusRoom != null)
									{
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
						case "onItemUse":
							if (focusRoom != null)
							{
								// Item events fire only while the game context flags an in-app
								// item use, passing the used item with a count of 1.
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
	/// Parses the event definitions for map subtype subMap, using the zero-based entry subMap - 1.
	/// Lines are split on newlines and fields on commas; parsing starts at the "LevelIndex" line
	/// equal to theme * 100 + stage level and stops at "LevelEnd". A value of "null" leaves the
	/// field unchanged.
	/// </summary>
	private void SetEvent(int subMap)
	{
		GameContext instance = GameContext.GetInstance;
		this.contents = instance.eventData.GetEventData(subMap - 1);
		this.scripts = instance.eventData.GetsSripts();
		// Script texts are separated by '*'; ScriptIndex selects one of them by position, so
		// indexes are zero-based into this split.
		string[] array = this.scripts.Split(new char[]
		{
			"*"[0]
		});
		bool flag = false;
		int num = 0;
		int num2 = 0;
		// Stays null when no LevelIndex in the data matches, which CreatEvent and ResetEvent treat
		// as "no events".
		this.levelEvent = null;
		string[] array2 = this.contents.Split(new char[]
		{
			"\n"[0]
		});
		foreach (string text in array2)
		{
			if (text.StartsWith("LevelIndex"))
			{
				string[] array3 = text.Split(new char[]
				{
					"="[0]
				});
				// Only a matching LevelIndex turns parsing on; lines before it are ignored.
				if (instance.ThemeLevel * 100 + (int)instance.stageLevel == int.Parse(array3[1]))
				{
					flag = true;
				}
			}
			if (flag)
			{
				string[] array4 = text.Split(new char[]
				{
					","[0]
				});
				foreach (string text2 in array4)
				{
					if (text2.StartsWith("LevelIndex"))
					{
						if (this.levelEvent == null)
						{
							this.levelEvent = new Room2LevelEvent();
						}
						string[] array5 = text2.Split(new char[]
						{
							"="[0]
						});
						this.levelEvent.levelIndex = int.Parse(array5[1]);
					}
					else if (text2.StartsWith("*EventIndex"))
					{
						if (this.levelEvent.events[num] == null)
						{
							this.levelEvent.events[num] = new RoomsEvent();
						}
						string[] array6 = text2.Split(new char[]
						{
							"="[0]
						});
						this.levelEvent.events[num].eventIndex = int.Parse(array6[1]);
					}
					else if (text2.StartsWith("EventName"))
					{
						string[] array7 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array7[1] != "null")
						{
							this.levelEvent.events[num].eventName = array7[1];
							if (array7[1].StartsWith("onDialogFinished"))
							{
								this.levelEvent.events[num].isAfterDialog = true;
							}
							else
							{
								this.levelEvent.events[num].isAfterDialog = false;
							}
						}
					}
					else if (text2.StartsWith("PrevEventNum"))
					{
						string[] array8 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array8[1] != "null")
						{
							this.levelEvent.events[num].prevEventNum = int.Parse(array8[1]);
						}
					}
					else if (text2.StartsWith("PrevActionNum"))
					{
						string[] array9 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array9[1] != "null")
						{
							this.levelEvent.events[num].prevActionNum = int.Parse(array9[1]);
						}
					}
					else if (text2.StartsWith("TargetRoom"))
					{
						string[] array10 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array10[1] != "null")
						{
							string s = array10[1];
							this.levelEvent.events[num].targetRoomID = int.Parse(s);
						}
					}
					else if (text2.StartsWith("EventPos"))
					{
						string[] array11 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array11[1] != "null")
						{
							string[] array12 = array11[1].Split(new char[]
							{
								" "[0]
							});
							this.levelEvent.events[num].goalPos.x = (float)int.Parse(array12[0]);
							this.levelEvent.events[num].goalPos.y = (float)int.Parse(array12[1]);
						}
					}
					else if (text2.StartsWith("ObjectType"))
					{
						string[] array13 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array13[1] != "null")
						{
							this.levelEvent.events[num].objType = array13[1];
						}
					}
					else if (text2.StartsWith("IAPItem"))
					{
						string[] array14 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array14[1] != "null")
						{
							string text3 = array14[1];
							switch (text3)
							{
							case "RemoteGear":
								this.levelEvent.events[num].iapItemType = IAPItem.RemoteGear;
								break;
							case "Phone":
								this.levelEvent.events[num].iapItemType = IAPItem.Phone;
								break;
							case "MasterKey":
								this.levelEvent.events[num].iapItemType = IAPItem.Masterkey;
								break;
							case "Bomb":
								this.levelEvent.events[num].iapItemType = IAPItem.Bomb;
								break;
							case "Bless":
								this.levelEvent.events[num].iapItemType = IAPItem.Bless;
								break;
							case "Magnet":
								this.levelEvent.events[num].iapItemType = IAPItem.Magnetic;
								break;
							case "Compass":
								this.levelEvent.events[num].iapItemType = IAPItem.Compass;
								break;
							default:
								this.levelEvent.events[num].iapItemType = IAPItem.NoItem;
								break;
							}
						}
					}
					else if (text2.StartsWith("PhoneOrder"))
					{
						string[] array15 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array15[1] != "null")
						{
							this.levelEvent.events[num].iapItemUseOrder = int.Parse(array15[1]);
						}
					}
					else if (text2.StartsWith("Actions"))
					{
						if (this.levelEvent != null)
						{
							if (this.levelEvent.events[num] != null)
							{
								if (this.levelEvent.events[num].actions[num2] == null)
								{
									this.levelEvent.events[num].actions[num2] = new Room2Action();
								}
								string[] array16 = text2.Split(new char[]
								{
									"="[0]
								});
								if (array16[1] != "null")
								{
									this.levelEvent.events[num].actions[num2].name = array16[1];
								}
							}
						}
					}
					else if (text2.StartsWith("Target"))
					{
						string[] array17 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array17[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].actions[num2].actor = array17[1];
								}
							}
						}
					}
					else if (text2.StartsWith("GuideType"))
					{
						string[] array18 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array18[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].actions[num2].guideType = array18[1];
								}
							}
						}
					}
					else if (text2.StartsWith("GuidePos"))
					{
						string[] array19 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array19[1] != "null")
						{
							string[] array20 = array19[1].Split(new char[]
							{
								" "[0]
							});
							this.levelEvent.events[num].actions[num2].guideTarget.x = float.Parse(array20[0], System.Globalization.CultureInfo.InvariantCulture);
							this.levelEvent.events[num].actions[num2].guideTarget.y = float.Parse(array20[1], System.Globalization.CultureInfo.InvariantCulture);
						}
					}
					else if (text2.StartsWith("ActionObjectType"))
					{
						string[] array21 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array21[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].actions[num2].objType = array21[1];
								}
							}
						}
					}
					else if (text2.StartsWith("ActionIAPItem"))
					{
						string[] array22 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array22[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									string text4 = array22[1];
									switch (text4)
									{
									case "RemoteGear":
										this.levelEvent.events[num].actions[num2].iapItem = IAPItem.RemoteGear;
										break;
									case "Phone":
										this.levelEvent.events[num].actions[num2].iapItem = IAPItem.Phone;
										break;
									case "Bomb":
										this.levelEvent.events[num].actions[num2].iapItem = IAPItem.Bomb;
										break;
									case "Bless":
										this.levelEvent.events[num].actions[num2].iapItem = IAPItem.Bless;
										break;
									case "Magnet":
										this.levelEvent.events[num].actions[num2].iapItem = IAPItem.Magnetic;
										break;
									case "Key":
										this.levelEvent.events[num].actions[num2].iapItem = IAPItem.Masterkey;
										break;
									case "Compass":
										this.levelEvent.events[num].actions[num2].iapItem = IAPItem.Compass;
										// An unrecognised item name leaves the action's item
										// unchanged; unlike IAPItem above, there is no NoItem
										// default.
										break;
									}
								}
							}
						}
					}
					else if (text2.StartsWith("ActionRoom"))
					{
						string[] array23 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array23[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].actions[num2].targetRoomID = int.Parse(array23[1]);
								}
							}
						}
					}
					else if (text2.StartsWith("ScriptIndex"))
					{
						string[] array24 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array24[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].actions[num2].scriptIndex = int.Parse(array24[1]);
									this.levelEvent.events[num].actions[num2].scriptContent = array[this.levelEvent.events[num].actions[num2].scriptIndex];
								}
							}
						}
					}
					else if (text2.StartsWith("Loop"))
					{
						string[] array25 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array25[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].actions[num2].loopState = int.Parse(array25[1]);
								}
							}
						}
					}
					else if (text2.StartsWith("Time"))
					{
						string[] array26 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array26[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].actions[num2].time = float.Parse(array26[1], System.Globalization.CultureInfo.InvariantCulture);
								}
							}
						}
					}
					else if (text2.StartsWith("AniType"))
					{
						string[] array27 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array27[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].actions[num2].aniType = array27[1];
								}
							}
						}
					}
					else if (text2.StartsWith("WodenDollPart"))
					{
						string[] array28 = text2.Split(new char[]
						{
							"="[0]
						});
						if (array28[1] != "null")
						{
							if (this.levelEvent != null)
							{
								if (this.levelEvent.events[num] != null)
								{
									this.levelEvent.events[num].eventPartsNum = int.Parse(array28[1]);
								}
							}
						}
					}
					else if (text2.StartsWith("ActionEnd"))
					{
						// Advances to the next action and grows the array so a slot always exists
						// for it; this is why actions end with one unused slot.
						num2++;
						if (this.levelEvent != null)
						{
							if (this.levelEvent.events[num] != null)
							{
								if (num2 >= this.levelEvent.events[num].actions.Length)
								{
									Array.Resize<Room2Action>(ref this.levelEvent.events[num].actions, num2 + 1);
								}
							}
						}
					}
					else if (text2.StartsWith("EventEnd"))
					{
						// Moves to the next event, restarting action numbering at 0, and grows the
						// events array to keep one spare slot.
						num++;
						num2 = 0;
						if (this.levelEvent != null)
						{
							if (num >= this.levelEvent.events.Length)
							{
								Array.Resize<RoomsEvent>(ref this.levelEvent.events, num + 1);
							}
						}
					}
					else if (text2.StartsWith("LevelEnd"))
					{
						// Stops at the end of the matched level so later levels in the data cannot
						// overwrite it.
						num = 0;
						num2 = 0;
						flag = false;
						return;
					}
				}
			}
		}
	}
}
