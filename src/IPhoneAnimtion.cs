/// <summary>
/// A phone the heroine picks up and puts down (Phone, CellPhone).
/// </summary>
public interface IPhoneAnimtion
{
	void PlayAnimationPhoneOn();
	void PlayAnimationPhoneOff();
}
