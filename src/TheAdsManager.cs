using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The rewarded video and the interstitial (test ad units). A reward opens the note popup keyed
/// by the video's type; Note's Done grants it.
/// </summary>
public class TheAdsManager : MonoBehaviour
{
    public static TheAdsManager Instance;

    public enum REWARED_VIDEO { free_gem, gift_1, gift_2, gift_3, gift_4, continue_game, x2_giftcoin }

    private const string ID_REWARDED = "ca-app-pub-3940256099942544/5224354917";
    private const string ID_INTERSTITIAL = "ca-app-pub-3940256099942544/1033173712";

    private RewardedAd m_RewardedAd;
    private InterstitialAd m_InterstitialAd;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        MobileAds.Initialize(_status => { });
        LoadRewardedVideo();
        LoadFullAds();
    }

    private void LoadRewardedVideo()
    {
        RewardedAd.Load(ID_REWARDED, new AdRequest(), (RewardedAd _ad, LoadAdError _error) => { m_RewardedAd = _ad; });
    }

    private void LoadFullAds()
    {
        InterstitialAd.Load(ID_INTERSTITIAL, new AdRequest(), (InterstitialAd _ad, LoadAdError _error) => { m_InterstitialAd = _ad; });
    }

    public bool isReadyRewardedVideoAd()
    {
        return m_RewardedAd != null && m_RewardedAd.CanShowAd();
    }

    /// <summary>
    /// Does nothing while no video is ready.
    /// </summary>
    public void WatchRewardedVideo(REWARED_VIDEO _type)
    {
        if (!isReadyRewardedVideoAd()) return;

        m_RewardedAd.Show((Reward _reward) =>
        {
            // The popup first: Note wakes, and sets its Instance, when it is shown.
            TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
            Note.SetNote(_type.ToString());
        });
        LoadRewardedVideo();
    }

    public void ShowFullAds()
    {
        if (m_InterstitialAd != null && m_InterstitialAd.CanShowAd())
        {
            m_InterstitialAd.Show();
        }
        LoadFullAds();
    }
}
