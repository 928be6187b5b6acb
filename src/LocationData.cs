/// <summary>
/// A location of a world section: the location itself, or the scene that holds it
/// (its root Location is taken once the scene is loaded).
/// </summary>
[System.Serializable]
public class LocationData
{
	public string sceneName;
	public Location location;
}
