/*
 * Runs the level-complete popup. When enabled, it advances the player's level, credits gift coins
 * from the level score, records a new best and saves, and then a coroutine animates the best-score
 * and coin counters before enabling the buttons. Continue and Menu are ignored until that
 * coroutine sets bCanClickButton, and both may show a full-screen ad after loading their scene.
 * The rewarded-video button is offered only when an ad is ready, and a doubling event subscribed
 * while enabled credits the gift a second time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TheAnswer;

public class Victory : MonoBehaviour
{
    [SerializeField]
    private Button buContinue;
    [SerializeField]
    private Button buWatchAds;
    [SerializeField]
    private Button buMenu;
    [SerializeField]
    private Text txtLevel;
    [SerializeField]
    private Text txtScore;
    [SerializeField]
    private Text txtBest;
    [SerializeField]
    private Text txtCoinGift;
    [SerializeField]
    private GameObject m_animatorPopup;
    [SerializeField]
    private GameObject objRay;
    [SerializeField]
    private GameObject objHighscoreIcon;
    private int iCoinGift;
    private bool bNewHighscore;
    private int iOldHighscore;
    private int iNewHighscore;
    private bool bCanClickButton;
    private Color m_ColorButtonText;

    void Start()
    {
        buContinue.onClick.AddListener(() => SetButton(buContinue));
        buWatchAds.onClick.AddListener(() => SetButton(buWatchAds));
        buMenu.onClick.AddListener(() => SetButton(buMenu));
    }

    private void SetButton(Button _bu) 
    {
        if (_bu == buContinue)
        {
            // Continue and Menu stay locked while the counters animate; the ads button needs no
            // such check because it is hidden until then.
            if (bCanClickButton == false) return;

            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            TheUiManager.Instance.LoadScene(TheUiManager.SCENE.Gameplay);

            // CURRENT_LEVEL was already incremented in OnEnable, so this first triggers after
            // clearing level 3.
            if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL > 3)
            {
                TheAdsManager.Instance.ShowFullAds();
            }
        }
        else if (_bu == buWatchAds)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            TheAdsManager.Instance.WatchRewardedVideo(TheAdsManager.REWARED_VIDEO.x2_giftcoin);
            // Hidden right after the request so the video cannot be requested again from this
            // popup until it is shown again.
            buWatchAds.gameObject.SetActive(false);
        }
        else if (_bu == buMenu)
        {
            if (bCanClickButton == false) return;
            
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            TheUiManager.Instance.LoadScene(TheUiManager.SCENE.Menu);

            if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL > 3)
            {
                TheAdsManager.Instance.ShowFullAds();
            }
        }
    }

    void OnEnable()
    {
        // Incremented first, so the level text subtracts one to show the level just cleared, while
        // the ad and rate checks see the next level.
        TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL++;

        objHighscoreIcon.SetActive(false);
        objRay.SetActive(false);
        buWatchAds.gameObject.SetActive(false);

        // The text colour is captured before graying so the coroutine can restore it when the
        // buttons unlock.
        m_ColorButtonText = buContinue.GetComponentInChildren<Text>().color;
        buContinue.image.color = Color.gray;
        buMenu.image.color = Color.gray;
        buContinue.GetComponentInChildren<Text>().color = Color.gray;
        buMenu.GetComponentInChildren<Text>().color = Color.gray;
        bCanClickButton = false;

        TheEventManager.OnX2Coin += HandleX2Giftcoin;
        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
        iCoinGift = GameMath.CalcGiftcoin(TheLevel.Instance.iPlayerScore);
        // The gift is credited here, before any animation, and saved below, so the coins are
        // stored even if the animation never finishes.
        TheDataManager.Instance.THE_DATA_PLAYER.iCoin += iCoinGift;
        bNewHighscore = false;

        txtCoinGift.text = "";
        txtLevel.text = "LEVEL " + (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL - 1).ToString();
        txtBest.text = "BEST: " + TheDataManager.Instance.THE_DATA_PLAYER.HIGH_SCORE.ToString();
        txtScore.text = "SCORE: " + TheLevel.Instance.iPlayerScore.ToString();

        // Only a strictly higher score replaces the best; a tie leaves bNewHighscore false and
        // skips the count-up.
        if (TheDataManager.Instance.THE_DATA_PLAYER.HIGH_SCORE < TheLevel.Instance.iPlayerScore)
        {
            iOldHighscore = TheDataManager.Instance.THE_DATA_PLAYER.HIGH_SCORE;
            iNewHighscore = TheLevel.Instance.iPlayerScore;
            TheDataManager.Instance.THE_DATA_PLAYER.HIGH_SCORE = iNewHighscore;
            bNewHighscore = true;
        }

        TheDataManager.Instance.SaveDataPlayer();

        StartCoroutine(IeAnimation());
    }

    IEnumerator IeAnimation()
    {
        if (bNewHighscore)
        {
            // Realtime waits keep the sequence running even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.5f);
            objHighscoreIcon.SetActive(true);
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_highscore);
            yield return new WaitForSecondsRealtime(1f);

            // Counts up from the old best in ten steps of a tenth of the gain (at least one), then
            // shows the full best. Old 100, new 235: 113, 126 ... 230, then 235.
            int iTotalScore = iNewHighscore - iOldHighscore;
            int _stepScore = System.Math.Max(1, iTotalScore / 10);
            int _stepToAdd = 0;

            for (int i = 0; i < 10; i++)
            {
                if (_stepToAdd >= iTotalScore)
                {
                    break;
                }

                _stepToAdd += _stepScore;

                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_step_coin);
                txtBest.text = "BEST: " + (iOldHighscore + _stepToAdd).ToString();
                yield return new WaitForSecondsRealtime(0.08f);
            }

            txtBest.text = "BEST: " + iNewHighscore.ToString();
        }

        yield return new WaitForSecondsRealtime(0.5f);

        // giftcoin
        int _stepJump = 20;
        // Counts up in at most 20 steps of the gift divided by the step count, then writes the
        // exact total. A gift of 50 uses steps of 2 and shows 2, 4 ... 40, then 50; a gift of 7
        // shows seven steps of 1.
        if (iCoinGift <= _stepJump) _stepJump = iCoinGift;
        int _step = iCoinGift / _stepJump;
        int _coin = 0;
        int _stepToAdd2 = 0;

        while (_stepToAdd2 < _stepJump)
        {
            if (_coin < iCoinGift)
            {
                _coin += _step;
            }
            else
            {
                _coin = iCoinGift;
                break;
            }

            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_step_coin);
            txtCoinGift.text = "+" + _coin.ToString();
            yield return new WaitForSecondsRealtime(0.08f);
            _stepToAdd2++;
        }

        txtCoinGift.text = "+" + iCoinGift.ToString();
        yield return new WaitForSecondsRealtime(0.8f);

        TheEventManager.PostGameEvent_OnUpdateInfo();

        // Deactivating and then reactivating the popup object re-runs its enable, which restarts
        // whatever it plays on activation.
        m_animatorPopup.SetActive(false);
        m_animatorPopup.SetActive(true);

        bCanClickButton = true;
        buContinue.image.color = Color.white;
        buMenu.image.color = Color.white;
        buContinue.GetComponentInChildren<Text>().color = m_ColorButtonText;
        buMenu.GetComponentInChildren<Text>().color = m_ColorButtonText;
        objRay.SetActive(true);

        // Queried at the end, so the ads button reflects readiness at that moment, not when the
        // popup opened.
        if (TheAdsManager.Instance.isReadyRewardedVideoAd())
        {
            buWatchAds.gameObject.SetActive(true);
        } else 
        {
            buWatchAds.gameObject.SetActive(false);
        }

        // rate app
        if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL > 1 && TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL % 10 == 0)
        {
            // Fires when the incremented level is a multiple of 10, that is, after the displayed
            // levels 9, 19, 29 and so on.
            TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.rate);
        }

        //success
        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.sfx_coin);
        yield return new WaitForSecondsRealtime(0.2f);
        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_victory);
    }

    private void HandleX2Giftcoin()
    {
        // Adds the gift once more, so together with OnEnable the player receives twice the gift,
        // which the text then shows.
        TheDataManager.Instance.THE_DATA_PLAYER.iCoin += iCoinGift;

        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.sfx_coin);
        txtCoinGift.text = "+" + (iCoinGift * 2).ToString();
        TheEventManager.PostGameEvent_OnUpdateInfo();
    }

    void OnDisable()
    {
        // Pairs with the subscription in OnEnable, so each enable leaves exactly one handler
        // attached.
        TheEventManager.OnX2Coin -= HandleX2Giftcoin;
    }
}
