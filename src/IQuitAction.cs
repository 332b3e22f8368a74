/// <summary>
/// A panel that answers the escape key / back button.
/// </summary>
public interface IQuitAction
{
	void Escape();
}
