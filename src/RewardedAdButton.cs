using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A button that plays a rewarded ad for its placement and raises reward once the ad has played.
/// </summary>
[RequireComponent(typeof(Button))]
public class RewardedAdButton : MonoBehaviour
{
    public string placement;
    public UnityEvent reward = new UnityEvent();

    /// <summary>
    /// GameController calls this once for every button in the scene, inactive ones too.
    /// </summary>
    public void Init()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        GameController.instance.events.adStarted.Invoke(placement, true);
        Ads.AdNetwork.ShowRewarded(placement, OnAdFinished);
    }

    void OnAdFinished(bool result)
    {
        GameController.instance.events.adFinished.Invoke(placement, result);
        if (result)
        {
            reward.Invoke();
        }
    }
}
