/*
 * Lets a UI element be dragged inside a fixed local box while horizontal and vertical guide lines
 * track it. The position can be read or set as values from -1 to 1 along each axis. fix blocks all
 * dragging, and IsMoved reports a drag once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MagnetDragger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	[SerializeField]
	private	GameObject	lineH;
	[SerializeField]
	private GameObject	lineV;
	public	bool	fix;
	private	bool	isMoved;
	private float	restrictX = 180;
	private float	restrictY = 220; 

	private void Awake() {
	}

	public	void OnBeginDrag(PointerEventData eventData) {
		if(fix) return;
		lineH.SetActive(true);
		lineV.SetActive(true);
		isMoved = true;
	}
	
	public	void OnDrag(PointerEventData eventData) {
		if(fix) return;
		// The pointer delta moves the world position, then the local position is clamped to ±180
		// in x and ±220 in y.
		transform.position += new Vector3(eventData.delta.x, eventData.delta.y, 0);
		if(transform.localPosition.x > restrictX) {
			transform.localPosition = new Vector3(restrictX, transform.localPosition.y, transform.localPosition.z);
		} else if(transform.localPosition.x < -restrictX) {
			transform.localPosition = new Vector3(-restrictX, transform.localPosition.y, transform.localPosition.z);
		}
		if(transform.localPosition.y > restrictY) {
			transform.localPosition = new Vector3(transform.localPosition.x, restrictY, transform.localPosition.z);
		} else if(transform.localPosition.y < -restrictY) {
			transform.localPosition = new Vector3(transform.localPosition.x, -restrictY, transform.localPosition.z);
		}
		lineH.transform.localPosition = new Vector3(lineH.transform.localPosition.x, transform.localPosition.y, lineH.transform.localPosition.z);
		lineV.transform.localPosition = new Vector3(transform.localPosition.x, lineV.transform.localPosition.y, lineV.transform.localPosition.z);
	}
	
	public	void OnEndDrag(PointerEventData eventData) {
		if(fix) return;
		lineH.SetActive(false);
		lineV.SetActive(false);
	}

	public Vector3	GetNormalizePosition() {
		// Local x 90 gives 0.5, and y -220 gives -1.
		return new Vector3(transform.localPosition.x / restrictX, transform.localPosition.y / restrictY, 0);
	}
	public void	SetNormalizePosition(Vector3 vec) {
		// This does not clamp, so inputs beyond ±1 place the element outside the drag box.
		transform.localPosition = new Vector3(vec.x * restrictX, vec.y * restrictY, transform.localPosition.z);
	}

	public	void	SetDraggable(bool isD) {
		fix = !isD;
	}
	public bool IsMoved() {
		// A drag start sets the flag even if the element never moves. Reading clears it, so each
		// drag is reported once.
		if(isMoved) {
			isMoved = false;
			return true;
		} else {
			return false;
		}
	}
}
