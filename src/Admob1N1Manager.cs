/*
 * Loads and shows rewarded video ads through the Google Mobile Ads RewardBasedVideoAd singleton,
 * and sends each reward to the game by a numeric code. Start attaches the load, fail, reward and
 * close handlers and requests the first ad. Every close requests the next ad. ShowRewardAd stores
 * the code in ads_gubun before showing, and the reward handler reads it later, so the code must be
 * set first. When no ad is loaded, the last load failure decides the outcome: a "no fill" failure
 * grants the reward anyway, and any other failure only shows a notice.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class Admob1N1Manager : MonoBehaviour
{
    public MyLittleTManager _mainM;
    public CashStoreManager _cashStoreM;
    public string adUnitId_Reward_iOS;
    public string adUnitId_Reward_Android;

    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Reward code of the ad being shown: any value up to 3 goes to the cash store, and 4 to 7 go
    /// to different main-manager rewards.
    /// </summary>
    public int ads_gubun;

    /// <summary>
    /// Set by HandleRewardedFail when the failure message reports no fill, and cleared whenever an
    /// ad loads.
    /// </summary>
    private bool nofillFlag = false;
    // Start is called before the first frame update
    void Start()
    {
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        //이벤트리스너 부착
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Closing also triggers the reload and music resume in HandleRewardedClosed, so the next
        // ad gets requested after every view.
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardedClosed;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardedFail;
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;

        // The first ad is requested here, so IsLoaded can only be true after this load finishes.
        this.RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
        nofillFlag = false;
    }
    public void RequestRewardBasedVideo()
    {
        // Keeps the placeholder id on any platform other than Android or iPhone, such as the
        // editor.
        string adUnitId = "unused";
        if (Application.platform == RuntimePlatform.Android)
        {
            adUnitId = adUnitId_Reward_Android;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            adUnitId = adUnitId_Reward_iOS;
        }

        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }
    //보상형 광고 호출
    public void ShowRewardAd(int m_ads_gubun)
    {
        // Shows an ad only when one is already loaded; otherwise the else branch decides between
        // granting the reward and showing a notice.
        if (rewardBasedVideo.IsLoaded())
        {
            // Stored for the reward and close handlers, which fire after Show returns.
            ads_gubun = m_ads_gubun;
            // Music is paused here and resumed in HandleRewardedClosed.
            _mainM.BGMPause();

            this.rewardBasedVideo.Show();
        }
        else
        {
            // Starts a fresh load, but nofillFlag read on the next line still holds the result of
            // the earlier failed load.
            RequestRewardBasedVideo();
            if (nofillFlag)//nofill이면
            {
                // The same code-to-reward mapping as HandleRewardBasedVideoRewarded, so a no-fill
                // grants exactly what a watched ad would.
                if (m_ads_gubun <= 3)//상점
                {
                    _cashStoreM.adsComplete(m_ads_gubun);
                }
                else if (m_ads_gubun == 4)//자리박기
                {
                    _mainM.zariAdsComplete();
                }
                else if (m_ads_gubun == 5)//지렁이골드2배
                {
                    _mainM.GetGoldAndWormTwiceComplete();
                }
                else if (m_ads_gubun == 6)//지렁이추가
                {
                    _mainM.completeChunbong();
                }
                else if (m_ads_gubun == 7)//무지개
                {
                    _mainM.rainbowAdsComplete();
                }
                _mainM.ShowNoticeText("현재 준비된 광고가 없습니다.");
            }
            else
                _mainM.ShowNoticeText("네트워크가 불안정합니다.\n잠시 후 다시 시도해주세요.");

        }
    }
    public void HandleRewardedClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardedClosed");
        if (ads_gubun <= 3)//상점
        {
            _cashStoreM.adsClosed();
        }
        RequestRewardBasedVideo();
        _mainM.BGMResume();
    }
    public void HandleRewardedFail(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleRewardedFail");
        Debug.Log(args.Message);
        //no fill이면 no fill
        if (args.Message.Contains("No fill") || args.Message.Contains("no fill") || args.Message.Contains("No Fill") || args.Message.Contains("NO FILL"))
        {
            nofillFlag = true;
        }
        else
            nofillFlag = false;
    }
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("HandleRewardBasedVideoRewarded");
        string type = args.Type;
        double amount = args.Amount;
        //줘야함.
        if (ads_gubun <= 3)//상점
        {
            // The reward goes to whichever code ShowRewardAd last stored in ads_gubun.
            _cashStoreM.adsComplete(ads_gubun);
        }
        else if (ads_gubun == 4)//자리박기
        {
            _mainM.zariAdsComplete();
        }
        else if (ads_gubun == 5)//지렁이골드2배
        {
            _mainM.GetGoldAndWormTwiceComplete();
        }
        else if (ads_gubun == 6)//지렁이추가
        {
            _mainM.completeChunbong();
        }
        else if (ads_gubun == 7)
        {
            _mainM.rainbowAdsComplete();
        }
    }
}
