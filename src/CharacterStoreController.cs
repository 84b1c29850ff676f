using UnityEngine;

/// <summary>
/// In Awake, hands every store layout the same name and price arrays, which are shared by
/// reference, not copied.
/// </summary>
public class CharacterStoreController : MonoBehaviour {
	public CharacterStoreLayout[] storeLayouts;
	public string[] characterNames;
	public int[] characterPrices;
	
	// Use this for initialization
	void Awake () {
		for(int i = 0; i < storeLayouts.Length; i++) {
			storeLayouts[i].characterNames = characterNames;
			storeLayouts[i].characterPrices = characterPrices;
		}
	}
}
