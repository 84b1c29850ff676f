/*
 * Mirrors a boolean stored as an int in PlayerPrefs onto two objects every frame, showing the on
 * object for 1 and the off object otherwise.
 */
using UnityEngine;

public class PlayerPrefBoolSpriteTracker : MonoBehaviour {

	public string trackerPref;

	public GameObject onSpirte;
	public GameObject offSpirte;

	bool turnedOn;
	public bool defaultValue = true;
	
	void Update () {

		// A missing key falls back to defaultValue, and any stored value other than 1 counts as
		// off.
		turnedOn = PlayerPrefs.GetInt(trackerPref,defaultValue ? 1 : 0) == 1;

		if(onSpirte != null) {
			onSpirte.SetActive(turnedOn);
		}

		if(offSpirte != null) {
			offSpirte.SetActive(!turnedOn);
		}
	}

}
