using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Holds the coin packs and the store. Sits on TheDataManager's object, which reaches it as
/// m_IapMananger. A pack is granted only when the store processes its purchase.
/// </summary>
public class InAppPurchaseManager : MonoBehaviour, IStoreListener
{
    public static IStoreController m_StoreController;

    private IAPdata[] LIST_IAP;

    void Awake()
    {
        LIST_IAP = Resources.LoadAll<IAPdata>("Iaps");

        // Every pack but the ad one is a store product.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPdata _iap in LIST_IAP)
        {
            if (_iap.eIapPackage != TheEnumManager.IAP_PACKAGE.watch_ad)
            {
                builder.AddProduct(_iap.strIdKeyStore, ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public IAPdata GetIapPack(TheEnumManager.IAP_PACKAGE _pack)
    {
        return Array.Find(LIST_IAP, x => x.eIapPackage == _pack);
    }

    public void BuyProductID(string _id)
    {
        if (m_StoreController == null)
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }
        m_StoreController.InitiatePurchase(_id);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        foreach (IAPdata _iap in LIST_IAP)
        {
            if (_iap.strIdKeyStore == args.purchasedProduct.definition.id)
            {
                _iap.Get();
            }
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("OnPurchaseFailed: " + product.definition.id + ", " + reason);
    }
}
