// Stand-in for UnityEngine.WrapMode: how time past a clip's (or a spline's) end is treated; Clamp is another name for Once.
namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
