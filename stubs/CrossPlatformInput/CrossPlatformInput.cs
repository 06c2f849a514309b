// Stand-in for Unity Standard Assets' CrossPlatformInput: named virtual axes (set by the host program or by
// the on-screen Joystick) and a Joystick whose drags move Horizontal/Vertical.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }

		public static void SetAxis(string name, float value) { axes[name] = value; }
	}

	public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler
	{
		public int MovementRange = 100;
		Vector2 offset;

		public void OnDrag(PointerEventData data)
		{
			offset += data.delta;
			CrossPlatformInputManager.SetAxis("Horizontal", Mathf.Clamp(offset.x / MovementRange, -1f, 1f));
			CrossPlatformInputManager.SetAxis("Vertical", Mathf.Clamp(offset.y / MovementRange, -1f, 1f));
		}

		public void OnPointerUp(PointerEventData data)
		{
			offset = new Vector2(0, 0);
			CrossPlatformInputManager.SetAxis("Horizontal", 0f);
			CrossPlatformInputManager.SetAxis("Vertical", 0f);
		}
	}
}
