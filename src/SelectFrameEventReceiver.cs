using UnityEngine;

/// <summary>
/// Relays animation events to the handlers attached by the screen. A handler that is not set is
/// skipped.
/// </summary>
public class SelectFrameEventReceiver : MonoBehaviour {
	public System.Action Impact;
	public System.Action EndMotion;

	public System.Action EndInMotion;
	public System.Action EndOutMotion;

	// Call from Animation Timeline
	public void impact () {
		if(null != Impact) {
			Impact();
		}
	}

	// Call from Animation Timeline
	public void endMotion () {
		if(null != EndMotion) {
			EndMotion();
		}
	}

	// Call from Animation Timeline
	public void endInMotion () {
		if(null != EndInMotion) {
			EndInMotion();
		}
	}
		
	// Call from Animation Timeline
	public void endOutMotion () {
		if(null != EndOutMotion) {
			EndOutMotion();
		}
	}
}
