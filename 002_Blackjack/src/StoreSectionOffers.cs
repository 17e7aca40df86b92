/*
 * Fills the store's offers section with one timed offer card and collapses the section when the
 * offer ends. LoadOffer picks a starter or special title, then instantiates the card under this
 * object and hands it the offer, its end date and the purchase and restore callbacks. The card is
 * kept so that, when StoreOfferManager raises OnDeactivateOffer, the title and card can shrink to
 * zero before the section is deactivated.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

using Blackjack.Store;

using TMPro;


public class StoreSectionOffers : MonoBehaviour
{
    [SerializeField]
    private GameObject title;

    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private OfferStoreItemView offerStoreItemViewPrefab;


    private OfferStoreItemView offerStoreItemView;


    private void Awake()
    {
        // Subscribed for the object's whole lifetime and removed in OnDestroy, so a destroyed
        // section is not left as a handler on the shared manager.
        StoreOfferManager.Instance.OnDeactivateOffer += OnDeactivateActiveOffer;
    }

    private void OnDestroy()
    {
        StoreOfferManager.Instance.OnDeactivateOffer -= OnDeactivateActiveOffer;
    }


    public void LoadOffer(StoreOffer offer, System.DateTime offerFinishDate, Action<StoreItem> purchaseAction, Action<StoreItem> restoreAction)
    {
        if (offer is StoreOfferStarter)
            titleText.text = "store.section.title.offers.starter".Localize();
        else
            titleText.text = "store.section.title.offers.special".Localize();

        // Reparenting after Instantiate and resetting scale to one keeps the card from inheriting
        // a scale change from the parent.
        OfferStoreItemView storeItemView = Instantiate<OfferStoreItemView>(offerStoreItemViewPrefab);
        storeItemView.transform.SetParent(transform);
        storeItemView.transform.localScale = Vector3.one;

        storeItemView.SetData(offer, offerFinishDate, purchaseAction, restoreAction);
        // OnDeactivateActiveOffer reads this reference, so LoadOffer must run before the offer can
        // be deactivated.
        offerStoreItemView = storeItemView;
    }

    public void ClearContent()
    {
        // Every child except the title is destroyed, so the section is ready for the next
        // LoadOffer.
        foreach (Transform child in transform)
        {
            if (child != title.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }

    // Offer is over, hide the section
    private void OnDeactivateActiveOffer()
    {
        LayoutElement titleLayout = title.GetComponent<LayoutElement>();
        LayoutElement offerItemLayout = offerStoreItemView.GetComponent<LayoutElement>();

        // Both layout elements shrink over 0.2 seconds, and the section is only deactivated when
        // the card's tween completes.
        titleLayout.DOMinSize(new Vector2(0f, 0f), 0.2f);
        offerItemLayout.DOMinSize(new Vector2(0f, 0f), 0.2f).OnComplete(() => gameObject.SetActive(false));
    }
}
