/*
 * Shows one in-app purchase pack on its own button. Start looks up the pack data by eIapPack,
 * writes the name, content and bonus percent, and hooks the button to Buy. Paid packs first show
 * the configured dollar price, then a coroutine swaps in the store's localized price once it is
 * available; the watch-ad pack shows a fixed label instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopTrackIap : MonoBehaviour
{
    public TheEnumManager.IAP_PACKAGE eIapPack;
    private IAPdata m_IapData;

    [SerializeField] private Text txtPackName, txtContent, txtPrice, txtSellOff;

    /// <summary>
    /// Taken from this GameObject in Start, so the component must sit on the same object as a
    /// Button.
    /// </summary>
    private Button buBuy;
    
    void Start()
    {
        m_IapData = TheDataManager.Instance.m_IapMananger.GetIapPack(eIapPack);
        buBuy = GetComponent<Button>();

        txtPackName.text = m_IapData.strName;
        txtContent.text = m_IapData.strContent;
        buBuy.onClick.AddListener(()=>{Buy();});

        // A bonus of 0 blanks the label, and 20 shows +20%.
        if(m_IapData.iSellOff == 0){
            txtSellOff.text = "";
        }
        else{
            txtSellOff.text = "+" + m_IapData.iSellOff.ToString() + "%";
        }


        if(eIapPack != TheEnumManager.IAP_PACKAGE.watch_ad){
            txtPrice.text = m_IapData.fDollarPrice.ToString() + " $";
            StartCoroutine(IeSetup());
        }
        else{
            txtPrice.text = "WATCH AD";
        }
        
    }

    private IEnumerator IeSetup(){
        
        string _localPrice = "";

        // Checks again every frame until the store is initialized and its price string is not
        // empty, so the coroutine stays running if it never fills.
        yield return new WaitUntil(() => InAppPurchaseManager.m_StoreController != null && (_localPrice = InAppPurchaseManager.m_StoreController.products.WithID(m_IapData.strIdKeyStore).metadata.localizedPriceString) != "");

        txtPrice.text = _localPrice;
    }

    private void Buy(){
        m_IapData.Buy();
        // For the watch-ad pack the shop popup is closed after Buy is called. Other packs leave it
        // open.
        if(eIapPack == TheEnumManager.IAP_PACKAGE.watch_ad){
            TheUiManager.Instance.HidePopup(TheUiManager.POP_UP.shop);
        }
    }
}
