/*
 * Keeps one persistent instance across scenes that wraps the FancyMob ads SDK and grants rewards.
 * Awake starts the SDK once, and OnFancyMobInitialized requests server config and shows a splash
 * ad if ads are enabled. Each public OpenAds… method stores openAdsTarget, plus the Text or tuoluo
 * name it needs, before calling UI_ShowRewardedVideo. OnRewardedVideoComplete later reads those
 * fields, so only the most recent request is rewarded. Showing a rewarded, interstitial or
 * fullscreen ad resets GameStatus.instance.count, and Update polls CheckStates every CheckInterval
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fancy.Mob;
using Fancy.Mob.Internal.Ads;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first AdsManager to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static AdsManager instance;

    /// <summary>
    /// This is read only in OnRewardedVideoComplete, so it must be set before each show call.
    /// </summary>
    [HideInInspector]public OpenAdsTarget openAdsTarget;

    public float CheckInterval = 1.0f;
    private float _time;

    /// <summary>
    /// Kept until the reward callback, which matches it against GameStatus.instance.tuoluos by
    /// name.
    /// </summary>
    string openAdsToBuyTuoluoName;

    Button clickedButton;
    /// <summary>
    /// Held until the reward callback, which parses and triples its text.
    /// </summary>
    Text resultText;

    void Awake()
    {
        if(null == instance)
        {
            // FancyMob.Init runs only for the instance that is kept, so the SDK starts once and
            // OnFancyMobInitialized follows.
            FancyMob.Init(OnFancyMobInitialized);
            // 保存当前实例
            instance = this;
            // 避免层级影响
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The timer accumulates frame time and resets to 0, so any time beyond CheckInterval is
        // dropped.
        _time += Time.deltaTime;

        if (_time >= CheckInterval)
        {
            // 这里我们定时获取状态
            CheckStates();

            // 重置到0
            _time = 0;
        }
    }

    public void OpenAds()
    {
    }

    public void OpenAdsForTrippleHp()
    {
        openAdsTarget = OpenAdsTarget.TrippleHp;

        UI_ShowRewardedVideo();
    }

    /// <summary>
    /// resultText must hold an integer string, because the reward callback passes it to int.Parse.
    /// </summary>
    public void OpenAdsForTrippleGold(Text resultText)
    {
        openAdsTarget = OpenAdsTarget.TrippleGold;
        this.resultText = resultText;

        UI_ShowRewardedVideo();
    }

    public void OpenAdsForBuyTuoluo(string tuoluoName)
    {
        openAdsTarget = OpenAdsTarget.BuySkin;

        openAdsToBuyTuoluoName = tuoluoName;

        UI_ShowRewardedVideo();
    }

    public void OpneAdsOnlyForGold()
    {
        openAdsTarget = OpenAdsTarget.GetGold;

        UI_ShowRewardedVideo();
    }

    public void UI_ShowRewardedVideo()
    {
        if (FancyMob.IsRewardedVdieoAdAvailable())
        {
            // The count resets only when an ad is actually available and shown.
            GameStatus.instance.count = 0;
            FancyMob.ShowRewardedVideoAd(0, OnRewardedVideoComplete);
        }
        else
        {
            Debug.Log("广告不可用");
        }
    }

    public void UI_ShowIntersitial()
    {
        if (FancyMob.IsInterstitialAdAvailable())
        {
            GameStatus.instance.count = 0;
            FancyMob.ShowInterstitialAd();
        }
        else
        {
            Debug.Log("广告不可用");
        }
    }

    public void UI_ShowFullscreenVideo()
    {
        if (FancyMob.IsFullscreenVideoAdAvailable())
        {
            GameStatus.instance.count = 0;
            FancyMob.ShowFullscreenVideoAd();
        }
        else
        {
            Debug.Log("广告不可用");
        }
    }

    public void UI_ShowBanner()
    {
        if (FancyMob.IsBannerAdAvailable())
        {
            // Banner and splash ads do not reset GameStatus.instance.count.
            FancyMob.ShowBannerAd();
        }
        else
        {
            Debug.Log("广告不可用");
        }
    }

    public void UI_HideBanner()
    {
        if (FancyMob.IsBannerAdAvailable())
        {
            FancyMob.HideBannerAd();
        }
        else
        {
            Debug.Log("广告不可用");
        }
    }

    public void UI_ShowSplash()
    {
        if (FancyMob.IsSplashAdAvailable())
        {
            FancyMob.ShowSplashAd();
        }
        else
        {
            Debug.Log("广告不可用");
        }
    }

    public void UI_SendTestEvent()
    {
        if (FancyMob.IsAnalyticsEnabled())
        {
            FancyMob.TrackCustomEvent("test_event");
        }
        else
        {
            Debug.Log("统计不可用");
        }
    }

    private void OnRewardedVideoComplete(bool success)
    {
        Debug.Log("[激励]广告完成，领取奖励结果: " + success);

        // A failed or skipped video grants nothing, and openAdsTarget keeps its last value.
        if(success)
        {
            if(openAdsTarget == OpenAdsTarget.TrippleHp)
            {
                StartCoroutine(AddHp());
            }
            else if(openAdsTarget == OpenAdsTarget.TrippleGold)
            {
                // For example, "40" becomes "120".
                resultText.text = (int.Parse(resultText.text) * 3).ToString();
                GameStatus.instance.audioManager.PlayAudio("getGold");
            }
            else if(openAdsTarget == OpenAdsTarget.BuySkin)
            {
                // Only the first tuoluo whose name matches is activated. If none matches, nothing
                // is activated but the sound still plays.
                for (int i = 0; i < GameStatus.instance.tuoluos.Count; i++)
                {
                    if(GameStatus.instance.tuoluos[i].tuoluoName.Equals(openAdsToBuyTuoluoName))
                    {
                        GameStatus.instance.ActiveTuoluo(GameStatus.instance.tuoluos[i].tuoluoName);
                        break;
                    }
                }
                GameStatus.instance.audioManager.PlayAudio("getItem");
            }
            else if(openAdsTarget == OpenAdsTarget.GetGold)
            {
                // The plain gold reward is a fixed 500.
                GameStatus.instance.AddGold(500);
                GameStatus.instance.audioManager.PlayAudio("getGold");
            }
            
        }
    }

    IEnumerator AddHp()
    {
        GameStatus.instance.audioManager.PlayAudio("levelUp");
        GameStatus.instance.audioManager.PlayLevelUp();
        GameObject currentLevelUpEffect = GameObject.Instantiate(Resources.Load<GameObject>("Effect/boss_da"));
        currentLevelUpEffect.transform.position = GameInstance.instance.playerControllerScript.gameObject.transform.position;
        currentLevelUpEffect.transform.localScale = new Vector3(1, 1, 1);
        Destroy(currentLevelUpEffect, 5);

        // The target is three times the current hp. 100 climbs to 300 over 1 second.
        int targetHp = GameInstance.instance.currentHp * 3;
        int currentHp = GameInstance.instance.currentHp;
        float passedTime = 0;
        float duration = 1.0f;
        while (passedTime < duration)
        {
            float weight = passedTime / duration;
            // The cast truncates; for example, Lerp(100, 300, 0.49) = 198.
            GameInstance.instance.currentHp = (int)Mathf.Lerp(currentHp, targetHp, weight);
            // The += updates passedTime before the clamp caps it at duration, so the loop ends
            // after the frame that reaches 1 second.
            passedTime = Mathf.Clamp(passedTime += Time.deltaTime, 0, duration);
            yield return null;
            Debug.Log(targetHp);
        }

        // The last loop frame uses a weight below 1, so the exact tripled value is set here.
        GameInstance.instance.currentHp = targetHp;
    }

    // 检查状态
    private void CheckStates()
    {
        // 广告服务
        bool adsEnabled = FancyMob.IsAdsServiceEnabled();

        // Ads 组件状态检查
        bool rewardedReady = FancyMob.IsRewardedVdieoAdAvailable();
        bool interstitialReady = FancyMob.IsInterstitialAdAvailable();
        bool fullscreenReady = FancyMob.IsFullscreenVideoAdAvailable();
    }

    private string GetStateText(bool ready)
    {
        return ready ? "已加载" : "未加载";
    }

    private string GetActiveText(bool active)
    {
        return active ? "服务器: 开" : "服务器: 关";
    }

    // 请求服务器配置
    private void CheckServerConfig()
    {
        // The request runs as a coroutine on this component, so it depends on this object staying
        // alive.
        StartCoroutine(AdsServerConfig.CheckServerConfig(OnServerConfigResponse));
    }

    private void OnServerConfigResponse(ConfigResponse response)
    {
        if (response != null)
        {
            JsonUtility.ToJson(response);
        }
    }

    // 这个方法应该在广告模块初始化完成后再调用，注意检查
    private void OnFancyMobInitialized()
    {
        // 请求服务器配置
        CheckServerConfig();

        // 检查广告是否开启
        if (!FancyMob.IsAdsServiceEnabled())
        {
            // The config request has already started by this point; only the splash ad is skipped.
            Debug.LogWarning("广告服务未开启");
            return;
        }

        // 默认加载开屏广告
        UI_ShowSplash();
    }

    public enum OpenAdsTarget
    {
        TrippleHp,
        TrippleGold,
        BuySkin,
        GetGold,
    }
}
