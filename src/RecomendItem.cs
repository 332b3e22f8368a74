/// <summary>
/// Shop items recommended for a theme and stage. No table of recommendations ships with the game,
/// so none is recommended.
/// </summary>
public class RecomendItem
{
	public IAPItem[] GetRecomendItem(int theme, int stage)
	{
		return new IAPItem[0];
	}
}
