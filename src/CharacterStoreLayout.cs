using UnityEngine;

/// <summary>
/// The character store menu. Picking a character unlocks it for its price in saved coins (character
/// 0 is free) and, when asked, selects it for the next round; the picked character's store eye
/// previews and its sound plays.
/// </summary>
public class CharacterStoreLayout : MonoBehaviour {

	public string[] characterNames;
	public int[] characterPrices;

	[Tooltip("Optional. The store's eye of each character, by index")]
	public EyeController[] storeEyes;
	[Tooltip("Optional")]
	public CharacterAudioController characterAudio;

	public void UnlockCharacter (int index, bool select) {
		bool unlocked = index == 0 || PlayerPrefs.GetInt("VisualUnlocked" + index, 0) != 0;

		if (!unlocked) {
			int price = PlayerPrefs.GetInt("VisualPrice" + index, characterPrices[index]);
			int coins = PlayerPrefs.GetInt("Coins", 0);
			if (coins < price) {
				return;
			}
			PlayerPrefs.SetInt("Coins", coins - price);
			PlayerPrefs.SetInt("VisualUnlocked" + index, 1);
			PlayerPrefs.Save();
		}

		if (select) {
			PlayerPrefs.SetInt("SelectedPlayerVisual", index);
			PlayerPrefs.Save();

			if (storeEyes != null && index < storeEyes.Length && storeEyes[index] != null) {
				storeEyes[index].PreviewTheEye();
			}
			if (characterAudio != null) {
				characterAudio.PlayCharacterSound(index);
			}
		}
	}
}
