using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : Singleton<UnityAds>
{
    [SerializeField] protected string iOSGameID  = default;
    [SerializeField] protected string androidGameID = default;

    public static event Action<ShowResult> OnShowAdResultEvent = delegate { };

    /// <summary>
    /// IsAdReady and ShowRewardAd must share this placement ID.
    /// </summary>
    const string placementId = "rewardedVideo";

    void Start()
    {
#if UNITY_IOS
        Advertisement.Initialize(iOSGameID);
#else
        Advertisement.Initialize(androidGameID);
#endif
    }

    public bool IsAdReady()
    {
        return Advertisement.IsReady(placementId);
    }

    public void ShowRewardAd(Action<ShowResult> _onCompletion)
    {
        ShowOptions options = new ShowOptions
        {
            resultCallback = (_result) => handleShowResult(_result, _onCompletion)
        };

        Advertisement.Show(placementId, options);
    }

    void handleShowResult(ShowResult _result, Action<ShowResult> _onCompletion)
    {
        if (_result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offset a reward to the player");
        }
        else if (_result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do not reward the player");
        }
        else if (_result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }

        OnShowAdResultEvent.Fire(_result);
        _onCompletion.Fire(_result);
    }
}
