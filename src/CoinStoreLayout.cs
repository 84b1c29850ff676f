using UnityEngine;

/// <summary>
/// The coin store menu: the coin packs and the remove-ads product. Its buttons call
/// GameManager.PurchaseInApp(id) and GameManager.RestorePurchases. Each pack's text shows its coins,
/// and its price once a store has told it.
/// </summary>
public class CoinStoreLayout : MonoBehaviour {

	public string[] productIds = new string[] {
		"com.telbetor.eyescube.pointsset1",
		"com.telbetor.eyescube.pointsset2",
		"com.telbetor.eyescube.pointsset3",
		"com.telbetor.eyescube.pointsset4",
		"com.telbetor.eyescube.pointsset5",
		"com.telbetor.eyescube.removeads"
	};

	[Tooltip("Same order as productIds; may be shorter or hold nulls")]
	public TextMesh[] coinsTexts;
	[Tooltip("Same order as productIds; may be shorter or hold nulls")]
	public TextMesh[] priceTexts;

	void Update () {
		for (int i = 0; i < productIds.Length; i++) {
			string id = productIds[i];
			if (coinsTexts != null && i < coinsTexts.Length && coinsTexts[i] != null && PlayerPrefs.HasKey(id + "Coins")) {
				coinsTexts[i].text = PlayerPrefs.GetInt(id + "Coins", 0).ToString();
			}
			if (priceTexts != null && i < priceTexts.Length && priceTexts[i] != null && PlayerPrefs.HasKey(id + "Price")) {
				priceTexts[i].text = PlayerPrefs.GetString(id + "Symbol", string.Empty) + PlayerPrefs.GetFloat(id + "Price", 0f).ToString("0.00");
			}
		}
	}
}
