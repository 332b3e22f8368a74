/// <summary>
/// A stage played from the map tool; its frame is a MapTestFrame instead of BackGroundArt.
/// </summary>
public class MapTestField : Stage
{
}
