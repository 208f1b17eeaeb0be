/*
 * Counts the revival time down each second while enabled, then broadcasts that the revival screen
 * should hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 复活倒计时显示
/// </summary>
public class TimeResurgence : MonoBehaviour
{
    /// <summary>
    /// 复活倒计时 5s
    /// </summary>
    private int i_time = GameDefine.RESURGENCE_TIME;
    private Text textTime;

    private void Awake()
    {
        textTime = GetComponent<Text>();
    }

    private void OnEnable()
    {
        // Each enable starts from the full i_time, since the remaining time is a local copy inside
        // the coroutine.
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        int time = i_time;
        while (time >= 0)
        {
            int minute = time / 60;
            int seconce = time % 60;

            if (minute > 0)
            {
                textTime.text = string.Format("{0}:{1:D2}", minute, seconce);
            }
            else
            {
                textTime.text = string.Format("{0}", seconce);
            }

            time--;
            // This is sent right after "0" is shown, one second before the loop ends.
            if (time < 0)
            {
                // 结束复活倒计时
                EventCenter.Broadcast(EGameEvent.eGameEvent_UIResurgenceShow, false);
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
