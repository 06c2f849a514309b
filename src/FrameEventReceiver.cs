using UnityEngine;
using System;

/// <summary>
/// Relays animation frame events to one-shot gameplay callbacks.
/// </summary>
public class FrameEventReceiver : MonoBehaviour {

	public Action Impact;
	public Action KickImpact;
	public Action EndTrap;
	public Action EndLost;
	public Action EndMotion;

	/// <summary>
	/// Each callback is cleared after it runs, so it must be registered again for every animation.
	/// Because clearing happens after the call, a callback that registers itself again from inside
	/// is wiped.
	/// </summary>
	public void impact(){
		if (Impact != null) {
			
			Impact ();
			Impact = null;

		}
	}

	public void kickImpact(){
		if (KickImpact != null) {

			KickImpact ();
			KickImpact = null;

		}
	} 

	public void endTrap(){
		if (EndTrap != null) {

			EndTrap ();
			EndTrap = null;

		}
	} 

	public void endLost(){
		if (EndLost != null) {

			EndLost ();
			EndLost = null;

		}
	} 

	public void endMotion(){
		if (EndMotion != null) {

			EndMotion ();
			EndMotion = null;

		}
	} 

	/// <summary>
	/// Drops all pending callbacks, so later animation events do nothing.
	/// </summary>
	public void RemoveEvents(){

		Impact = null;
		KickImpact = null;
		EndTrap = null;
		EndLost = null;
		EndMotion = null;

	}
}
