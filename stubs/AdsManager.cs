// Stand-in for the game's ad service, which can't be had here: an ad is only logged, and a
// rewarded ad reports that it was watched to the end.
using System;
using UnityEngine;

public class AdsManager
{
    public enum state
    {
        Success
    }

    public enum reward
    {
        DoubleReward
    }

    public static AdsManager Instance { get; } = new AdsManager();

    public event Action<state, reward> OnStateChange;

    public void SkipableAd()
    {
        Debug.Log("Ad shown");
    }

    public void ShowRewardAds(reward reward)
    {
        Debug.Log("Rewarded ad shown: " + reward);
        OnStateChange?.Invoke(state.Success, reward);
    }
}
