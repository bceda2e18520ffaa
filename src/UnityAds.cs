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

    Action<ShowResult> callback;

    void Start()
    {
        // Initialization always uses the Android ID; iOSGameID is serialized but not read.
        Advertisement.Initialize(androidGameID);
    }

    public bool IsAdReady()
    {
        return Advertisement.IsReady(placementId);
    }

    public void ShowRewardAd(Action<ShowResult> _onCompletion)
    {
        callback = _onCompletion;

        ShowOptions options = new ShowOptions
        {
            resultCallback = handleShowResult
        };

        Advertisement.Show(placementId, options);
    }

    void handleShowResult(ShowResult _result)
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

        // Each call to ShowRewardAd overwrites the stored callback, so if a second ad is requested
        // before the first reports back, only the latest caller receives a result.
        // OnShowAdResultEvent is never raised here.
        callback.Fire(_result);
    }
}
