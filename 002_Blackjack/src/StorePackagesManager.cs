/*
 * A singleton that is deserialized from the store-packages config JSON rather than created by
 * Unity. It maps the configured item ids to store items, in config order, as display packages.
 */
using Blackjack.Configuration;
using Blackjack.Store;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

[SerializeField]
public class StorePackagesManager : MonoBehaviour
{
    public int              BestValueItemIndex;
    public List<string>     Items;

    private static StorePackagesManager instance;
    public static StorePackagesManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Load from json config
                string packagesConfigJSON = GameConfig.Instance.GetStorePackagesConfigJSON();
                // The JSON fills Items and BestValueItemIndex.
                instance = JsonConvert.DeserializeObject<StorePackagesManager>(packagesConfigJSON);
            }

            return instance;
        }
    }

    public List<StorePackage> GetStorePackages()
    {
        List<StorePackage> storePackages = new List<StorePackage>();

        for(int i = 0; i < Items.Count; i++)
        {
            StoreItem item      = Store.Instance.GetStoreItem(Items[i]);

            // The first item is always marked most popular. For example, with BestValueItemIndex
            // 2, only the third package is best value, and an index outside the list marks none.
            bool isMostPopular  = i == 0;
            bool isBestValue    = i == BestValueItemIndex;

            storePackages.Add(new StorePackage(item, isMostPopular, isBestValue));
        }

        return storePackages;
    }
}
