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
	/// Each callback is cleared before it runs, so it must be registered again for every animation,
	/// and one registered from inside the call is kept for the next event.
	/// </summary>
	public void impact(){
		if (Impact != null) {
			
			Action a = Impact;
			Impact = null;
			a ();

		}
	}

	public void kickImpact(){
		if (KickImpact != null) {

			Action a = KickImpact;
			KickImpact = null;
			a ();

		}
	} 

	public void endTrap(){
		if (EndTrap != null) {

			Action a = EndTrap;
			EndTrap = null;
			a ();

		}
	} 

	public void endLost(){
		if (EndLost != null) {

			Action a = EndLost;
			EndLost = null;
			a ();

		}
	} 

	public void endMotion(){
		if (EndMotion != null) {

			Action a = EndMotion;
			EndMotion = null;
			a ();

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
