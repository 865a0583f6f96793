using UnityEngine;

/// <summary>
/// A coin pack: watch_ad is paid with a rewarded video, the others through the store under
/// strIdKeyStore.
/// </summary>
[CreateAssetMenu(fileName = "New Iap")]
public class IAPdata : ScriptableObject
{
    public TheEnumManager.IAP_PACKAGE eIapPackage;
    public string strName;
    public string strContent;
    public int iSellOff;
    public float fDollarPrice;
    public string strIdKeyStore;
    public int iCoinToAdd;

    /// <summary>
    /// Only starts the payment; the coins come through Get once it is done.
    /// </summary>
    public void Buy()
    {
        if (eIapPackage == TheEnumManager.IAP_PACKAGE.watch_ad)
        {
            TheAdsManager.Instance.WatchRewardedVideo(TheAdsManager.REWARED_VIDEO.free_gem);
        }
        else
        {
            TheDataManager.Instance.m_IapMananger.BuyProductID(strIdKeyStore);
        }
    }

    public void Get()
    {
        TheDataManager.Instance.THE_DATA_PLAYER.iCoin += iCoinToAdd;
        TheDataManager.Instance.SaveDataPlayer();
        TheEventManager.PostGameEvent_OnUpdateInfo();
    }
}
