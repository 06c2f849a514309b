/*
 * SetStar shows gd + 1 stars, clamped to 0 to 3, lights the matching flashes when they exist, and
 * returns how many stars are shown; for example, gd 1 returns 2.
 */
using UnityEngine;

public class Star : MonoBehaviour {

	[SerializeField]
	GameObject star0;
	[SerializeField]
	GameObject star1;
	[SerializeField]
	GameObject star2;

	[SerializeField]
	GameObject starFlash0;
	[SerializeField]
	GameObject starFlash1;
	[SerializeField]
	GameObject starFlash2;

	public int SetStar(int gd) {
		star0.SetActive(gd >= 0);
		star1.SetActive(gd >= 1);
		star2.SetActive(gd >= 2);

		// The flash objects are optional; only starFlash0 is checked, so the three must be
		// assigned together.
		if (starFlash0 != null) {
			starFlash0.SetActive(gd >= 0);
			starFlash1.SetActive(gd >= 1);
			starFlash2.SetActive(gd >= 2);
		}

		if (star2.activeSelf) return 3;
		if (star1.activeSelf) return 2;
		if (star0.activeSelf) return 1;
		return 0;
	}
}
