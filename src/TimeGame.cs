/*
 * Counts the match down once per second on a Text and broadcasts the ten-second warning and the
 * game-over event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏倒计时显示
/// </summary>
public class TimeGame : MonoBehaviour
{
    /// <summary>
    /// 游戏总时长 90s
    /// </summary>
    private int i_time = GameDefine.GAME_TIME;
    private Text textTime;

    private void Awake()
    {
        textTime = GetComponent<Text>();
    }

    private void Start()
    {
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        int time = i_time;
        // The condition time >= 0 gives GAME_TIME + 1 displays, ending at 0.
        while (time >= 0)
        {
            int minute = time / 60;
            int seconce = time % 60;

            if (minute > 0)
            {
                // For example, 90 s shows "1:30" and 59 s shows "59".
                textTime.text = string.Format("{0}:{1:D2}", minute, seconce);
            }
            else
            {
                textTime.text = string.Format("{0}", seconce);
            }

            time--;
            // These checks follow the decrement, so the warning fires while "11" is shown and game
            // over fires right after "0", before the last wait.
            if (time == 10)
            {
                EventCenter.Broadcast(EGameEvent.eGameEvent_TenScondTip);
            }
            if (time < 0)
            {
                // 游戏结束
                EventCenter.Broadcast(EGameEvent.eGameEvent_GameOver);
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
