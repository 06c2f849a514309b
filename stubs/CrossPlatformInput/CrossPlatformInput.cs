// Stand-in for Unity Standard Assets' CrossPlatformInput: named virtual axes, set by the host program, and
// the on-screen Joystick's range.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }

		public static void SetAxis(string name, float value) { axes[name] = value; }
	}

	public class Joystick : MonoBehaviour
	{
		public int MovementRange = 100;
	}
}
