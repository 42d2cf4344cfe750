// Stand-in for Unity's physics (plain): gravity and the settings the game scripts read. The
// physics issues give it bodies, colliders, raycasts and contact messages.
namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); }
	}
}
