// Stand-in for the ad SDK's bridge (MobileUtil): there is no ad network here, so each ad prints
// the one line saying which ad would show. A video counts as watched at once and calls back
// MobileController.VedioReward, as the SDK's callback would.
using UnityEngine;

public class MobileUtil : Singleton<MobileUtil>
{
    public void SplashAD() { Debug.Log("[ad] splash ad would show"); }

    public void BannerAD() { Debug.Log("[ad] banner ad would show"); }

    public void InterstialAD() { Debug.Log("[ad] interstitial ad would show"); }

    public void ApplicationPause() { Debug.Log("[ad] app paused: banner ad hidden"); }

    public void VideoAD()
    {
        Debug.Log("[ad] video ad would show; counted as watched");
        UnitySingleton<MobileController>.Instance.VedioReward("watched");
    }

    /// <summary>The reward panel opens for a watched video.</summary>
    public void VedioReward()
    {
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIRewardShow);
    }

    public void QuitGame() { Application.Quit(); }
}
