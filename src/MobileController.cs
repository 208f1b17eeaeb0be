/*
 * Sends ad and quit requests to MobileUtil: a splash ad once on Init, a banner after a countdown,
 * the banner shown again on resume, and a quit when Escape is pressed.
 */
using System.Collections;
using UnityEngine;

public class MobileController : UnitySingleton<MobileController>
{
    private bool b_splashAD;
    private bool b_bannerAdShowed;

    public override void Init()
    {
        base.Init();
        if (!b_splashAD)
        {
            Singleton<MobileUtil>.Instance.SplashAD();
            b_splashAD = true;
        }

        if (!b_bannerAdShowed)
        {
            StartCoroutine(ShowBannerAD());
        }
    }

    public void AwakeFun()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Counts down once per second. The banner appears when time reaches 0, about 29 seconds after
    /// start, and one more pass then ends the loop.
    /// </summary>
    IEnumerator ShowBannerAD()
    {
        int time = 30;
        while (time >= 0)
        {
            time--;
            if (time == 0)
            {
                Singleton<MobileUtil>.Instance.BannerAD();
                b_bannerAdShowed = true;
            }
            yield return new WaitForSeconds(1);
        }
    }

    public void VedioReward(string callBackArg)
    {
        Singleton<MobileUtil>.Instance.VedioReward();
    }

    public void StartInterstialActivity(string callBackArg)
    {
        Singleton<MobileUtil>.Instance.InterstialAD();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Singleton<MobileUtil>.Instance.QuitGame();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Pause handling only starts once the banner has been shown. Resuming shows the banner
        // again.
        if (!b_bannerAdShowed)
            return;
        if (pause)
        {
            Singleton<MobileUtil>.Instance.ApplicationPause();
        }
        else
        {
            Singleton<MobileUtil>.Instance.BannerAD();
        }
    }
}
