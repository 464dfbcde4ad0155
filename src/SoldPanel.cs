using UnityEngine;

/// <summary>
/// Shows what the last sheep sold for.
/// </summary>
public class SoldPanel : MonoBehaviour {
	public static int sellingPrice;
	public UILabel priceLabel;

	void OnEnable() {
		priceLabel.text = sellingPrice.ToString("N0");
	}
}
