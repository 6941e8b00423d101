/// <summary>
/// Tag names and the layer number the scripts compare against.
/// </summary>
public class TagManager {
	public static readonly string spawnArea = "SpawnArea";
	public static readonly string checkpoint = "Checkpoint";
	public static readonly string parkingArea = "ParkingArea";
	public static readonly int obstacleLayer = 8;
}
