/*
 * The same name-to-sprite lookup, used for store offer icons.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreOfferImage
{
	public string Name;
	public Sprite Icon;

}

public class StoreOfferImagesDatabase : ScriptableObject {
	public StoreOfferImage[] StoreOfferImages;

	public Sprite GetImageByName(string name)
	{
		Sprite icon = null;

		// Scans the whole array; the last matching name wins, and no match returns null.
		for (int i = 0; i < StoreOfferImages.Length; i++) {
			StoreOfferImage storeOfferImage = StoreOfferImages [i];

			if (storeOfferImage.Name.Equals (name)) {
				icon = storeOfferImage.Icon;
			}
		}

		return icon;
	}
}
