// Stand-in for the Unity engine: the UnityEngine.Assertions.Must namespace, which Boid.cs imports and nothing uses.
namespace UnityEngine.Assertions.Must
{
	/// <summary>
	/// This stub is empty, while Unity's class holds the MustBe assertion extension methods.
	/// </summary>
	public static class MustExtensions { }
}
