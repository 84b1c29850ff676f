/*
 * Swaps each player's eye for the visual selected in PlayerPrefs. The old eye is parked under this
 * pool's child i, and "EyeVisual N" is taken from that same child and parented into the player's
 * PlayerVisual/PlayerEye. The player's components and positions are then reinitialised. Index i
 * pairs the players array with child i and springJointsContainers[i].
 */
using UnityEngine;

public class PlayerVisualPoolController : MonoBehaviour {

	[Tooltip("Sequence: right, left")]
	public PlayerController[] players;
	[Tooltip("Sequence: right, left")]
	public Transform[] springJointsContainers;

	public void SetCurrentVisuals () {
		
		int currentSelectedPlayerVisual = PlayerPrefs.GetInt("SelectedPlayerVisual", 0);

		for(int i = 0; i < players.Length; i++) {

			if(players[i]._eye != null) {
				players[i]._eye.position = transform.position;
				players[i]._eye.SetParent(transform.GetChild(i));

				if(players[i]._eyeSpring != null) {
					// The old spring goes back under its eye before parking, and the reference is
					// cleared.
					players[i]._eyeSpring.SetParent(players[i]._eye.GetChild(0));
					players[i]._eyeSpring = null;
				}
			}

			players[i]._eye = transform.GetChild(i).FindChild("EyeVisual " + currentSelectedPlayerVisual);
			players[i]._eye.position = players[i].transform.position;
			players[i]._eye.SetParent(players[i].transform.FindChild("PlayerVisual").FindChild("PlayerEye"));

			// get eyespring
			if(currentSelectedPlayerVisual == 8) {
				players[i]._eyeSpring = players[i]._eye.GetChild(0).GetChild(1);
				players[i]._eye.GetChild(0).GetChild(1).parent = springJointsContainers[i];
			}
			
			players[i].InitPlayerComponents();
			players[i].InitPositionsAndScale();
		}
	}

}
