/// <summary>
/// The heroine's state. Idle comes first: it is the state before anything is set.
/// </summary>
public enum CharacterState
{
	Idle,
	Move,
	Stop,
	Browse,
	Ladder,
	LadderMiss,
	CallPutUp,
	CallTeleport,
	CallPutDown,
	ClosetEnter,
	ClosetFX,
	ClosetLeave,
	DoorUnLock,
	DoorOpen,
	DoorMove,
	ExplodeBomb,
	Ventilation,
	Magnetic,
	CompassJump,
	UseLamp,
	UseInAppItem,
	UseCostumeTeleportStart,
	UseCostumeTeleport,
	UseCostumeTeleportEnd,
	FeelAha,
	Exit,
	Clear,
	Die,
	Dead
}
