/*
 * Drives the in-game guidance overlays with DOTween: a finger hint that fades on the first mouse
 * click, four info tips slid in on a timer, and a pulsing warning on the ten-second event. Start
 * finds the three child transforms by path before Init and the listener use them, so those
 * children must exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// UI游戏引导管理器
/// </summary>
public class UIGuide : MonoBehaviour
{
    /// <summary>
    /// 是否已关闭引导
    /// </summary>
    private bool b_closed;
    // UI容器
    private Transform tfTenScondTip;
    private Transform tfPlayInfoTip;
    private Transform tfFingerTip;

    // UI图集容器
    public Sprite[] sprites;

    void AddEventListener()
    {
        EventCenter.AddListener(EGameEvent.eGameEvent_TenScondTip, TenScondTip);
    }
    void RemoveEventListener()
    {
        EventCenter.RemoveListener(EGameEvent.eGameEvent_TenScondTip, TenScondTip);
    }
    private void Start()
    {
        tfTenScondTip = transform.Find("TenScondTip");
        tfPlayInfoTip = transform.Find("PlayerParent/PlayerTip");
        tfFingerTip = transform.Find("FingerTip");

        Init();
        AddEventListener();
    }

    private void OnDestroy()
    {
        RemoveEventListener();
    }

    private void Update()
    {
        // b_closed lets the click handling run only once; later clicks are ignored.
        if (b_closed)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            FingerTipTween();
            b_closed = true;
        }
    }

    void FingerTipTween()
    {
        foreach (Transform item in tfFingerTip)
        {
            item.GetComponent<Image>().DOFade(0, 1).OnComplete(() => {
                // Each child's fade runs this callback, and the activeSelf check lets the first
                // one to finish hide the parent.
                if (tfFingerTip.gameObject.activeSelf)
                {
                    tfFingerTip.gameObject.SetActive(false);
                }
            });
        }
    }

    void Init()
    {
        tfFingerTip.gameObject.SetActive(true);
        StartCoroutine(ContrlPlayInfoTip());
    }

    /// <summary>
    /// 倒计时进入10秒游戏结束提示
    /// </summary>
    void TenScondTip()
    {
        tfTenScondTip.gameObject.SetActive(true);
        // The scale goes to 1.1, then 0.8, then 0.9 at 0.2 s each, so the fade-out coroutine
        // starts about 0.6 s after the event.
        tfTenScondTip.DOScale(1.1f, 0.2f).OnComplete(() => {
            tfTenScondTip.DOScale(0.8f, 0.2f).OnComplete(() => {
                tfTenScondTip.DOScale(0.9f, 0.2f).OnComplete(() => {
                    StartCoroutine(TenScodeTween1());
                });
            });
        });
    }
    /// <summary>
    /// sign 1
    /// 动画播放完毕逻辑
    /// </summary>
    /// <returns></returns>
    IEnumerator TenScodeTween1()
    {
        yield return new WaitForSeconds(1f);
        tfTenScondTip.GetComponent<Image>().DOFade(0f, 0.3f);
        tfTenScondTip.Find("Image").GetComponent<Image>().DOFade(0f, 0.3f);
        tfTenScondTip.DOScale(2.3f, 0.3f);
        tfTenScondTip.Find("Image").DOScale(2.3f, 0.3f);
        // The wait matches the 0.3 s tweens, so the object is hidden only once they end.
        yield return new WaitForSeconds(0.3f);
        tfTenScondTip.gameObject.SetActive(false);
    }
    IEnumerator ContrlPlayInfoTip()
    {
        // Tips start at 2, 10, 18 and 26 s and each stays out for 4 s, so they never overlap;
        // sprites needs at least four entries.
        yield return new WaitForSeconds(2f);
        StartCoroutine(PlayInfoTipTween(0));

        yield return new WaitForSeconds(8f);
        StartCoroutine(PlayInfoTipTween(1));

        yield return new WaitForSeconds(8f);
        StartCoroutine(PlayInfoTipTween(2));

        yield return new WaitForSeconds(8f);
        StartCoroutine(PlayInfoTipTween(3));
    }

    IEnumerator PlayInfoTipTween(int index)
    {
        tfPlayInfoTip.Find("Image").GetComponent<Image>().sprite = sprites[index];
        // The tip slides in to local x 108 over 0.5 s, then slides back out to -120 after 4 s.
        tfPlayInfoTip.DOLocalMoveX(108, 0.5f);
        yield return new WaitForSeconds(4f);
        tfPlayInfoTip.DOLocalMoveX(-120, 0.5f);
    }
}
