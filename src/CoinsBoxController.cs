using UnityEngine;

/// <summary>
/// Shows the saved coins; GameOverLayout.UpdateCoins hands it the number.
/// </summary>
public class CoinsBoxController : MonoBehaviour {

	public TextMesh coinsText;

	public void UpdateCoins (int coins) {
		coinsText.text = coins.ToString();
	}
}
