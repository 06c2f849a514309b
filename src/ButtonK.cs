using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button that runs PointerDown on press and PointerUp on release (the kick gauge buttons).
/// </summary>
public class ButtonK : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public System.Action PointerDown;
	public System.Action PointerUp;

	public void OnPointerDown(PointerEventData eventData) {
		if (PointerDown != null) PointerDown();
	}

	public void OnPointerUp(PointerEventData eventData) {
		if (PointerUp != null) PointerUp();
	}
}
