/*
 * Runs the in-match UI for one scene. Start looks up panels, tips and buttons under the canvas by
 * name or path, clones a name template into pooled labels for players and garbage, collects
 * building transforms and wires button clicks, then registers EventCenter handlers that OnDestroy
 * removes again. Those handlers zoom the camera, flash the hit overlay, show kill and score tips,
 * and open the revive, settlement and reward screens, and each frame they move the floating name
 * labels. B_gameOver and B_gameStop are shared flags that GameOver, the revive panel and the
 * scene-leaving methods set and read. Saved coins live in PlayerPrefs under "PlayerSelfCoin" and
 * are read and written by revive, settlement and reward code, which keeps the top-right counter in
 * step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameController : UnitySingleton<GameController>
{
    #region Variable
    /// <summary>
    /// Set by GameOver and cleared by StartGame and both scene-leaving methods; while set, kill
    /// tips are skipped and the revive panel leaves the blur as it is.
    /// </summary>
    private bool b_gameOver;
    public bool B_gameOver
    {
        get
        {
            return b_gameOver;
        }
        set
        {
            b_gameOver = value;
        }
    }

    /// <summary>
    /// True while the revive panel is up; hiding the panel or reviving with coins sets it back to
    /// false.
    /// </summary>
    private bool b_gameStop;
    public bool B_gameStop
    {
        get
        {
            return b_gameStop;
        }
        set
        {
            b_gameStop = value;
        }
    }

    /// <summary>
    /// Last adjustRange that AdjustCamera accepted, compared against the next one to decide whether
    /// to play the overshoot zoom.
    /// </summary>
    private int i_adjustCamera;
    public int I_adjustCamera
    {
        get
        {
            return i_adjustCamera;
        }
        set
        {
            i_adjustCamera = value;
        }
    }

    public EasyJoystick easyJoystick;
    /// <summary>
    /// Used for the orthographic zoom, for projecting name labels onto the canvas and for the
    /// IsInView test.
    /// </summary>
    public Camera uiCamera;
    public Transform tfCanvas;
    /// <summary>
    /// Switched on behind the revive panel only before game over, and always switched on by the
    /// settlement screen.
    /// </summary>
    public RapidBlurEffect rapidBlurEffect;

    // 游戏中的建筑物
    public Transform[] array_tfBuilding = new Transform[9];

    // 屏幕边缘坐标
    public Vector2 leftButtomPosition;
    /// <summary>
    /// With leftButtomPosition, bounds the random area GetPos samples; each coordinate is drawn
    /// between the two corners.
    /// </summary>
    public Vector2 rightUpPosition;

    // 当前相机和它的位置方向坐标系统
    private Transform tfCamera;

    //--------------------------------

    NameItemComponent[] array_playerName = new NameItemComponent[GameDefine.RANK_COUNT];   // 玩家角色名称

    /// <summary>
    /// Indexed by the index sent with the garbage-name event, so that index must stay below
    /// GameDefine.ALL_GARBAGE_COUNT.
    /// </summary>
    NameItemComponent[] array_garbageName = new NameItemComponent[GameDefine.ALL_GARBAGE_COUNT];   // 垃圾名称

    //--------------------------------

    private Transform tfPanelResurgence;

    private Transform tfPanelSettle;
    private Transform tfPanelReward;

    Image[] array_rankImage = new Image[3];  // 排行榜前三的ICON
    private Transform tfTipKill;
    private Image imgKillBg;
    private Image imgKillIcon;
    private Text textKiller;
    private Text textKilled;
    private Image imgKiller;
    private Image imgKilled;

    private Transform tfTipScore;
    private Image imgTipBg;
    private Text textTip;

    private Transform tfPlayerAISign;

    Text[] array_rankName = new Text[3]; // 排行榜前三的名字展示
    /// <summary>
    /// Slots 0 to 2 are the top three rows; slot 3 is the extra row for the player's own result
    /// when ranked outside the top three.
    /// </summary>
    Transform[] array_tfRank = new Transform[4];  // 三名和玩家自己的信息展示面板

    // 名称
    private Transform tfPlayerNameDemo;
    private Transform tfPlayerNameParent;

    // 垃圾名称
    private Transform tfGarbageNameDemo;
    private Transform tfGarbageNameParent;

    private Image imgRankTitle;  // 排名背景
    private Text textCoin;  // 玩家分数

    private Transform tfGameTimeBg;
    private Transform tfGameTime;

    private Transform tfGuidePanel;

    /// <summary>
    /// Its fillAmount runs from 1 down to about 0 during the revive countdown.
    /// </summary>
    private Image imgResurgenceCircle;  // 复活倒计时UI
    private Button btnImmediatelyResurgence; // 立即复活

    private Transform tfImgBeAttack;  // 被攻击特效

    private Button btnStartGame;  // 再来一局
    private Button btnVideoAD;  // 看视频得两倍奖励

    private Button btnVideoADReward; // 看视频得金币
    private Transform tfBtnCoins;    // 领取按钮进出金币

    private Transform tfCoinsBg;     // 金币背景
    /// <summary>
    /// Its children are the coins that fly in the reward animation; their count also sets the text
    /// step in GetReward.
    /// </summary>
    private Transform tfCoins;       // 十枚金币
    private Transform tfTargetPos;   // 金币飞行目标位置

    private Transform tfMask;          // 过度遮罩效果
    private Transform tfCoin;          // 右上角持有金币

    private Button btnBack;  // 返回

    /// <summary>
    /// Holds whichever half of the endless bob tween is running at the moment.
    /// </summary>
    private Tweener tweenrBtnCoins; // 领取按钮tween动画
    #endregion

    public virtual void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Each lookup is by child name or path; Transform.Find returns null for a missing name, so
        // renaming an object in the hierarchy breaks the GetComponent call or later use that
        // follows it.
        tfMask = tfCanvas.Find("Mask");

        btnBack = tfCanvas.Find("BtnBack").GetComponent<Button>();
        tfCoin = tfCanvas.Find("CoinBG");
        // GetInt yields 0 when the key has never been written, so a first run shows 0 coins.
        tfCoin.Find("TextCoin").GetComponent<Text>().text = PlayerPrefs.GetInt("PlayerSelfCoin").ToString();

        // Cached for IsInView, which needs the camera's position and forward direction.
        tfCamera = uiCamera.transform;

        tfPanelResurgence = tfCanvas.Find("PanelResurgence");
        tfPanelSettle = tfCanvas.Find("PanelSettle");
        tfPanelReward = tfCanvas.Find("PanelReward");

        tfTipKill = tfCanvas.Find("TipKill");
        tfTipScore = tfCanvas.Find("TipScore");
        tfPlayerAISign = tfCanvas.Find("PlayerAISign");
        tfGuidePanel = tfCanvas.Find("GuidePanel");

        imgKillBg = tfTipKill.Find("Image").GetComponent<Image>();
        imgKillIcon = tfTipKill.Find("Text").GetComponent<Image>();
        textKiller = tfTipKill.Find("textKiller").GetComponent<Text>();
        textKilled = tfTipKill.Find("textKilled").GetComponent<Text>();
        imgKiller = tfTipKill.Find("imgKiller").GetComponent<Image>();
        imgKilled = tfTipKill.Find("imgKilled").GetComponent<Image>();

        imgTipBg = tfTipScore.Find("Image").GetComponent<Image>();
        textTip = tfTipScore.Find("textTip").GetComponent<Text>();

        // 排行版
        array_rankImage[0] = tfPanelSettle.Find("rankIcon/Mask/rank1").GetComponent<Image>();
        array_rankImage[1] = tfPanelSettle.Find("rankIcon/Mask/rank2").GetComponent<Image>();
        array_rankImage[2] = tfPanelSettle.Find("rankIcon/Mask/rank3").GetComponent<Image>();
        array_rankName[0] = tfPanelSettle.Find("rankNames/rank1").GetComponent<Text>();
        array_rankName[1] = tfPanelSettle.Find("rankNames/rank2").GetComponent<Text>();
        array_rankName[2] = tfPanelSettle.Find("rankNames/rank3").GetComponent<Text>();

        // 角色名称
        tfPlayerNameParent = tfCanvas.Find("PlayerName");
        tfPlayerNameDemo = tfPlayerNameParent.Find("name");

        // Clones the template once per rank slot and keeps its RectTransform and Text together, so
        // the per-frame updates only move and retext existing labels instead of creating objects.
        for (int i = 0; i < array_playerName.Length; i++)
        {
            Transform tf = Instantiate(tfPlayerNameDemo);
            tf.gameObject.name = "playerName" + i;
            tf.gameObject.SetActive(true);
            tf.SetParent(tfPlayerNameParent);
            // SetParent keeps the world position by default, so local position and scale are reset
            // here to put the clone at the parent's origin at unit size.
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;

            NameItemComponent nameItem = new NameItemComponent();
            nameItem.rectTf = tf.GetComponent<RectTransform>();
            nameItem.textName = tf.GetComponent<Text>();

            array_playerName[i] = nameItem;
        }

        // 垃圾名称
        tfGarbageNameParent = tfCanvas.Find("GarbageName");
        tfGarbageNameDemo = tfPlayerNameParent.Find("name");

        // Same pooling for garbage labels, but parented under their own container so the two
        // groups can be shown and hidden independently.
        for (int i = 0; i < array_garbageName.Length; i++)
        {
            Transform tf = Instantiate(tfGarbageNameDemo);
            tf.gameObject.name = "playerName" + i;
            tf.gameObject.SetActive(true);
            tf.SetParent(tfGarbageNameParent);
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;

            NameItemComponent nameItem = new NameItemComponent();
            nameItem.rectTf = tf.GetComponent<RectTransform>();
            nameItem.textName = tf.GetComponent<Text>();

            array_garbageName[i] = nameItem;
        }

        array_tfRank[0] = tfPanelSettle.Find("rank_list/rank1");
        array_tfRank[1] = tfPanelSettle.Find("rank_list/rank2");
        array_tfRank[2] = tfPanelSettle.Find("rank_list/rank3");
        array_tfRank[3] = tfPanelSettle.Find("rank_list/rankMe");
        imgRankTitle = tfPanelSettle.Find("imageTitle").GetComponent<Image>();
        textCoin = tfPanelSettle.Find("TextCoin").GetComponent<Text>();

        // 游戏时间
        tfGameTimeBg = tfCanvas.Find("ImgGameTimeBg");
        tfGameTime = tfCanvas.Find("TextGameTime");
        imgResurgenceCircle = tfPanelResurgence.Find("imageCircle").GetComponent<Image>();
        btnImmediatelyResurgence = tfPanelResurgence.Find("btnImmediatelyResurgence").GetComponent<Button>();  // 立即复活

        tfImgBeAttack = tfCanvas.Find("ImgBeAttack");

        btnStartGame = tfPanelSettle.Find("BtnStartGame").GetComponent<Button>();  // 再来一局
        btnVideoAD = tfPanelSettle.Find("BtnVideoAD").GetComponent<Button>();   // 看视频得金币

        tfBtnCoins = tfPanelReward.Find("BtnVideoADReward/tfCoin");  // 领取按钮动画
        tfCoinsBg = tfPanelReward.Find("RewardCoinsBg");   // 金币背景
        tfCoins = tfPanelReward.Find("RewardCoins");  // 十枚金币
        tfTargetPos = tfPanelReward.Find("TargetPos");  // 金币旋转目标位置

        btnVideoADReward = tfPanelReward.Find("BtnVideoADReward").GetComponent<Button>();   // 看视频领取
        btnVideoADReward.onClick.AddListener(GetReward);
        btnImmediatelyResurgence.onClick.AddListener(ImmediatelyResurgence);
        btnStartGame.onClick.AddListener(ReStartScene);
        // The settlement video button is handed straight to MobileUtil; the reward panel opens
        // only when the reward-show event arrives.
        btnVideoAD.onClick.AddListener(Singleton<MobileUtil>.Instance.VideoAD);
        btnBack.onClick.AddListener(BackToStartScene);

        // Fills the building slots in child order for GetPos to read.
        Transform tfBuildings = GameObject.Find("Buildings").transform;

        for (int i = 0; i < tfBuildings.childCount; i++)
        {
            array_tfBuilding[i] = tfBuildings.GetChild(i);
        }

        // Listeners are added only after every lookup above, so no handler can run before the
        // fields it uses are set.
        AddEventListener();
    }

    //移除事件监听
    void OnDestroy()
    {
        // Removing the same handlers that were added stops EventCenter from calling into this
        // component once it is destroyed by a scene load.
        RemoveEventListener();
    }
    //添加事件监听
    void AddEventListener()
    {
        // Each event is paired with a handler of matching parameters; RemoveEventListener lists
        // the same pairs with the same type arguments, and the two lists must be kept in step.
        EventCenter.AddListener<int>(EGameEvent.eGameEvent_UIAdjustCamera, AdjustCamera);
        EventCenter.AddListener(EGameEvent.eGameEvent_UIBeAttackShow, ShowBeAttackEffect);
        EventCenter.AddListener<bool>(EGameEvent.eGameEvent_UIResurgenceShow, ShowPanelResurgence);
        EventCenter.AddListener<List<IPlayer>>(EGameEvent.eGameEvent_UISettleShow, OperationPanelSettle);
        EventCenter.AddListener(EGameEvent.eGameEvent_UIRewardShow, OperationPanelReward);
        EventCenter.AddListener<IPlayer, IPlayer>(EGameEvent.eGameEvent_UIKillShow, ShowTipKill);
        EventCenter.AddListener<string>(EGameEvent.eGameEvent_UITipShow, ShowTipScore);
        EventCenter.AddListener(EGameEvent.eGameEvent_GameOver, GameOver);

        EventCenter.AddListener<List<IPlayer>>(EGameEvent.eGameEvent_UIUpdatePlayerNamePos, UpdateUIPlayerNamePosition);
        EventCenter.AddListener<int, Garbage>(EGameEvent.eGameEvent_UIUpdateGarbageNamePos, UpdateUIGarbageNamePosition);
    }
    //移除事件监听
    void RemoveEventListener()
    {
        EventCenter.RemoveListener<int>(EGameEvent.eGameEvent_UIAdjustCamera, AdjustCamera);
        EventCenter.RemoveListener(EGameEvent.eGameEvent_UIBeAttackShow, ShowBeAttackEffect);
        EventCenter.RemoveListener<bool>(EGameEvent.eGameEvent_UIResurgenceShow, ShowPanelResurgence);
        EventCenter.RemoveListener<List<IPlayer>>(EGameEvent.eGameEvent_UISettleShow, OperationPanelSettle);
        EventCenter.RemoveListener(EGameEvent.eGameEvent_UIRewardShow, OperationPanelReward);
        EventCenter.RemoveListener<IPlayer, IPlayer>(EGameEvent.eGameEvent_UIKillShow, ShowTipKill);
        EventCenter.RemoveListener<string>(EGameEvent.eGameEvent_UITipShow, ShowTipScore);
        EventCenter.RemoveListener(EGameEvent.eGameEvent_GameOver, GameOver);
        EventCenter.RemoveListener<List<IPlayer>>(EGameEvent.eGameEvent_UIUpdatePlayerNamePos, UpdateUIPlayerNamePosition);
        EventCenter.RemoveListener<int, Garbage>(EGameEvent.eGameEvent_UIUpdateGarbageNamePos, UpdateUIGarbageNamePosition);
    }

    // 相机相应地往后拉远 (0 ~ 4)
    private void AdjustCamera(int adjustRange)
    {
        // The target size grows linearly with adjustRange; any size above 12 is ignored, leaving
        // both the camera and I_adjustCamera unchanged.
        float sizeTemp = GameDefine.ADJUST_CAMERA_ORIGINAEL + adjustRange * GameDefine.ADJUST_CAMERA_CHANGE_SCALE;

        if (sizeTemp > 12f)
            return;

        // A range of 0 eases back to the base size in half a second. A range larger than the last
        // one overshoots by 0.3 and then settles, with each half taking ADJUST_CAMERA_TIME. A
        // smaller nonzero range changes no size but is still recorded below.
        if (adjustRange == 0)
            uiCamera.DOOrthoSize(sizeTemp, 0.5f);
        else if (I_adjustCamera < adjustRange)
        {
            uiCamera.DOOrthoSize(sizeTemp + 0.3f, GameDefine.ADJUST_CAMERA_TIME).OnComplete(() =>
            {
                uiCamera.DOOrthoSize(sizeTemp, GameDefine.ADJUST_CAMERA_TIME);
            });
        }

        I_adjustCamera = adjustRange;
    }

    // 显示玩家杀敌
    private void ShowTipKill(IPlayer killer, IPlayer killed)
    {
        // After game over, kill tips are dropped so they don't show over the end screens.
        if (B_gameOver)
            return;
        textKiller.text = killer.Str_name;
        textKilled.text = killed.Str_name;
        // Sprites are chosen by casting each player's trash type to an index into MachManager's
        // sprite array.
        imgKiller.sprite = UnitySingleton<MachManager>.Instance.Array_trashSprite[(int)killer.E_trashType];
        imgKilled.sprite = UnitySingleton<MachManager>.Instance.Array_trashSprite[(int)killed.E_trashType];
        // If a tip is already visible the coroutine does nothing, so the new names and icons
        // replace the old ones inside the fade cycle already running.
        StartCoroutine(TipKillEffect());
    }

    private IEnumerator TipKillEffect()
    {
        // Timeline: fade in over 0.5 s, hold until 1.5 s, fade out over 0.5 s, hidden at 2 s. The
        // background only reaches half opacity. The DOFade calls return at once; only the waits
        // put the phases in order.
        if (!tfTipKill.gameObject.activeSelf)
        {
            tfTipKill.gameObject.SetActive(true);

            imgKillBg.DOFade(0.5f, 0.5f);
            imgKillIcon.DOFade(1f, 0.5f);
            textKiller.DOFade(1f, 0.5f);
            textKilled.DOFade(1f, 0.5f);
            imgKiller.DOFade(1f, 0.5f);
            imgKilled.DOFade(1f, 0.5f);

            yield return new WaitForSeconds(1.5f);

            imgKillBg.DOFade(0f, 0.5f);
            imgKillIcon.DOFade(0f, 0.5f);
            textKiller.DOFade(0f, 0.5f);
            textKilled.DOFade(0f, 0.5f);
            imgKiller.DOFade(0f, 0.5f);
            imgKilled.DOFade(0f, 0.5f);
            yield return new WaitForSeconds(0.5f);

            tfTipKill.gameObject.SetActive(false);
        }
    }

    // 展示提示
    private void ShowTipScore(string tip)
    {
        textTip.text = tip;
        StartCoroutine(TipScoreEffect());
    }

    private IEnumerator TipScoreEffect()
    {
        // Same fade timeline as the kill tip; a tip that arrives while one is showing replaces the
        // text without restarting the timing.
        if (!tfTipScore.gameObject.activeSelf)
        {
            tfTipScore.gameObject.SetActive(true);

            imgTipBg.DOFade(0.5f, 0.5f);
            textTip.DOFade(1f, 0.5f);
            yield return new WaitForSeconds(1.5f);

            imgTipBg.DOFade(0f, 0.5f);
            textTip.DOFade(0f, 0.5f);
            yield return new WaitForSeconds(0.5f);

            tfTipScore.gameObject.SetActive(false);
        }
    }

    // 被攻击特效
    private void ShowBeAttackEffect()
    {
        StartCoroutine(BeAttackEffect());
    }

    private IEnumerator BeAttackEffect()
    {
        // Fades the overlay in over 0.5 s, then out over the next 0.5 s, and hides it after 1 s.
        tfImgBeAttack.gameObject.SetActive(true);

        tfImgBeAttack.GetComponent<Image>().DOFade(1f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        tfImgBeAttack.GetComponent<Image>().DOFade(0f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        tfImgBeAttack.gameObject.SetActive(false);
    }

    // 展示复活面板
    private void ShowPanelResurgence(bool show)
    {
        OperationPanelResurgence(show);
    }

    // 复活倒计时
    IEnumerator ResurgenceCircle()
    {
        // An interstitial ad is requested each time the countdown starts.
        Singleton<MobileUtil>.Instance.InterstialAD();

        float amount = GameDefine.RESURGENCE_TIME;

        // Takes away 0.02 per step with a 0.01 s wait, but each wait ends no sooner than the next
        // frame, so the real speed depends on frame rate. The loop only drains the fill and ends
        // at zero without any further action.
        while (amount > 0)
        {
            amount -= 0.02f;
            imgResurgenceCircle.fillAmount = amount / GameDefine.RESURGENCE_TIME;
            yield return new WaitForSeconds(0.01f);
        }
    }

    // 死亡复活面板操作
    void OperationPanelResurgence(bool show)
    {
        // Showing pauses through B_gameStop, hides the floating names and the AI sign and shows
        // the coin counter; hiding undoes each of these.
        B_gameStop = show;

        tfPanelResurgence.gameObject.SetActive(show);
        tfPlayerNameParent.gameObject.SetActive(!show);
        tfGarbageNameParent.gameObject.SetActive(!show);
        tfPlayerAISign.gameObject.SetActive(!show);
        tfCoin.gameObject.SetActive(show);
        if (!B_gameOver)
        {
            rapidBlurEffect.enabled = show;
        }

        // Every show starts a fresh countdown coroutine.
        if (show)
        {
            StartCoroutine(ResurgenceCircle());
        }
    }

    void ImmediatelyResurgence()
    {
        // With fewer coins than the cost, the cost text is swapped for a tip, nothing is spent and
        // the panel stays up. With a cost of C, C−1 coins fail, while exactly C passes and leaves
        // 0.
        int coins = PlayerPrefs.GetInt("PlayerSelfCoin");

        if (coins < GameDefine.PLAYER_SCORE_RESURENCE_NEED)
        {
            btnImmediatelyResurgence.transform.Find("TextScore").gameObject.SetActive(false);
            btnImmediatelyResurgence.transform.Find("tip").gameObject.SetActive(true);
            return;
        }

        coins -= GameDefine.PLAYER_SCORE_RESURENCE_NEED;
        PlayerPrefs.SetInt("PlayerSelfCoin", coins);
        tfCoin.Find("TextCoin").GetComponent<Text>().text = coins.ToString();

        OperationPanelResurgence(false);
        B_gameStop = false;
        // Broadcast only after the panel is closed and the coins are saved, so listeners see the
        // game already resumed.
        EventCenter.Broadcast(EGameEvent.eGameEvent_ImmediatelyResurgence);
    }

    // 展示结算界面
    void OperationPanelSettle(List<IPlayer> players)
    {
        // List position i fills display row i, so the list is expected in rank order; only the
        // first three entries are drawn into rows.
        rapidBlurEffect.enabled = true;

        tfImgBeAttack.gameObject.SetActive(false);
        btnBack.gameObject.SetActive(true);
        tfCoin.gameObject.SetActive(true);

        tfPanelSettle.gameObject.SetActive(true);

        for (int i = 0; i < players.Count; i++)
        {
            if (i < 3)
            {
                array_rankImage[i].sprite = UnitySingleton<MachManager>.Instance.Array_trashSprite[(int)players[i].E_trashType];
                array_rankName[i].text = players[i].Str_name;
                array_tfRank[i].Find("name").GetComponent<Text>().text = players[i].Str_name;
                array_tfRank[i].Find("score").GetComponent<Text>().text = players[i].I_score.ToString() + "分";
                array_tfRank[i].Find("kill").GetComponent<Text>().text = "x" + players[i].I_killEnemyNum;
                array_tfRank[i].Find("dead").GetComponent<Text>().text = "x" + players[i].I_deadNum;

                if (players[i].B_playerSelf)
                {
                    // Highlights the player's own row when they finished in the top three.
                    array_tfRank[i].Find("rankMeBg").gameObject.SetActive(true);
                }
            }

            // The player's score is added to the saved coins here, once for each settlement event.
            if (players[i].B_playerSelf)
            {
                textCoin.text = "x " + players[i].I_score.ToString();

                int coins = PlayerPrefs.GetInt("PlayerSelfCoin");
                coins += players[i].I_score;
                tfCoin.Find("TextCoin").GetComponent<Text>().text = coins.ToString();

                PlayerPrefs.SetInt("PlayerSelfCoin", coins);

                // A rank below 4 means the player already appears in the top rows, so the extra
                // row is hidden. Otherwise the lose title shows and row 3 gets the player's data;
                // rank 5, for example, shows "5" there.
                if (players[i].I_rankNum < 4)
                {
                    imgRankTitle.sprite = Singleton<ResourceLoader>.Instance.LoadSprite(GameDefine.PATH_SETTLE_TITLE_WIN);
                    imgRankTitle.SetNativeSize();

                    array_tfRank[3].gameObject.SetActive(false);
                }
                else
                {
                    imgRankTitle.sprite = Singleton<ResourceLoader>.Instance.LoadSprite(GameDefine.PATH_SETTLE_TITLE_LOSE);
                    imgRankTitle.SetNativeSize();

                    array_tfRank[3].gameObject.SetActive(true);
                    array_tfRank[3].Find("rank").GetComponent<Text>().text = players[i].I_rankNum.ToString();
                    array_tfRank[3].Find("name").GetComponent<Text>().text = players[i].Str_name;
                    array_tfRank[3].Find("score").GetComponent<Text>().text = players[i].I_score.ToString() + "分";
                    array_tfRank[3].Find("kill").GetComponent<Text>().text = "x" + players[i].I_killEnemyNum;
                    array_tfRank[3].Find("dead").GetComponent<Text>().text = "x" + players[i].I_deadNum;
                }
            }
        }
    }

    // 展示奖励界面
    void OperationPanelReward()
    {
        // Swaps the settlement panel for the reward panel and starts the claim button bobbing.
        tfPanelSettle.gameObject.SetActive(false);
        tfPanelReward.gameObject.SetActive(true);

        BtnCoinsTween1(tfBtnCoins);
    }

    // 领取按钮回弹动画
    void BtnCoinsTween1(Transform tfTween)
    {
        // The two methods start each other on completion, giving an endless 5-unit up-and-down bob
        // with a 1 s period.
        tweenrBtnCoins = tfTween.DOLocalMoveY(5, 0.5f);
        tweenrBtnCoins.OnComplete(() =>
        {
            BtnCoinsTween2(tfTween);
        });
    }

    void BtnCoinsTween2(Transform tfTween)
    {
        tweenrBtnCoins = tfTween.DOLocalMoveY(0, 0.5f);
        tweenrBtnCoins.OnComplete(() =>
        {
            BtnCoinsTween1(tfTween);
        });
    }

    // 金币动画
    void CoinsTween()
    {
        StartCoroutine(CoinsTween2());
    }

    IEnumerator CoinsTween2()
    {
        // Every coin pops to 1.2 over 0.15 s, dips to 0.8 and returns to 1 in two 0.05 s steps,
        // 0.25 s in all; the 0.2 s wait lets most of this play before the coins fly.
        foreach (Transform item in tfCoins)
        {
            item.DOScale(1.2f, 0.15f).OnComplete(() =>
            {
                item.DOScale(0.8f, 0.05f).OnComplete(() =>
                {
                    item.DOScale(1f, 0.05f);
                });
            });
        }

        yield return new WaitForSeconds(0.2f);

        foreach (Transform item in tfCoins)
        {
            // Coins launch 0.1 s apart and each flies for 0.6 s; as each one lands it hides and
            // adds one step to the counter, so n coins add n steps that together make the reward.
            item.DOMove(tfTargetPos.position, 0.6f).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                item.gameObject.SetActive(false);
                CoinTextTween();
            });

            yield return new WaitForSeconds(0.1f);
        }

        // Starts once the last coin has been launched, while that coin is still flying.
        tfCoinsBg.GetComponent<Image>().DOFade(0f, 0.3f).OnComplete(() =>
        {
            tfCoinsBg.gameObject.SetActive(false);
        });
    }

    void CoinTextTween()
    {
        tfCoin.DOScale(1.2f, 0.1f).OnComplete(() =>
        {
            tfCoin.DOScale(1f, 0.1f);
        });

        // The running total is kept as a double and only rounded for display, so errors don't pile
        // up. Example: start 100, reward 85 over 10 coins gives steps of 8.5; the first landing
        // shows 108, because Math.Round rounds 108.5 to the even number, and the tenth shows 185.
        tfCoin.Find("TextCoin").GetComponent<Text>().text = ((int)Math.Round(scoreTemp += scoreInterval)).ToString();
    }

    /// <summary>
    /// Counter value during the reward animation, seeded from the saved coins in GetReward.
    /// </summary>
    double scoreTemp;
    double scoreInterval;

    void GetReward()
    {
        // A zero score still earns a flat 30; any other score is doubled.
        int reward = UnitySingleton<PlayerManager>.Instance.playerSelf.I_score;

        if (reward == 0)
        {
            reward += 30;
        }
        else
        {
            reward *= 2;
        }

        // The reward is shown in equal text steps, one for each coin. For example, a score of 40
        // doubles to 80, giving a step of 8 with ten coins.
        scoreInterval = (double)reward / tfCoins.childCount;

        // Read before the save below, so the animation counts up from the old total.
        scoreTemp = PlayerPrefs.GetInt("PlayerSelfCoin");

        // Hiding the claim button keeps the reward from being claimed again from this panel.
        btnVideoADReward.gameObject.SetActive(false);
        tfCoins.gameObject.SetActive(true);
        tfCoinsBg.gameObject.SetActive(true);

        CoinsTween();
        // The new total is saved right away, while the shown number catches up later through the
        // animation. The saved and shown coins match once every coin has landed.
        reward += PlayerPrefs.GetInt("PlayerSelfCoin");
        PlayerPrefs.SetInt("PlayerSelfCoin", reward);
    }

    public void StartGame()
    {
        B_gameOver = false;
    }

    // 游戏结束
    public void GameOver()
    {
        // Hides the in-match HUD layers; the settlement and reward panels are opened by their own
        // events, not here.
        tfGameTimeBg.gameObject.SetActive(false);
        tfGameTime.gameObject.SetActive(false);
        tfPanelResurgence.gameObject.SetActive(false);
        tfPlayerNameParent.gameObject.SetActive(false);
        tfGarbageNameParent.gameObject.SetActive(false);
        tfPlayerAISign.gameObject.SetActive(false);
        tfTipScore.gameObject.SetActive(false);
        tfGuidePanel.gameObject.SetActive(false);

        // Goes through AdjustCamera with range 0, easing back to the base size and resetting
        // I_adjustCamera.
        EventCenter.Broadcast<int>(EGameEvent.eGameEvent_UIAdjustCamera, 0);

        B_gameOver = true;
    }

    // 回到开始场景
    public void BackToStartScene()
    {
        // Clears the over flag and destroys the MachManager object before the load, so the next
        // scene starts without it.
        B_gameOver = false;
        Destroy(UnitySingleton<MachManager>.Instance.gameObject);
        SceneController.Instance.LoadScene("StartScene");
    }

    // 重新加载场景
    public void ReStartScene()
    {
        // Same teardown as BackToStartScene, but loads the match scene again.
        B_gameOver = false;
        Destroy(UnitySingleton<MachManager>.Instance.gameObject);
        SceneController.Instance.LoadScene("MachScene");
    }


    //-----------------------------------



    private void UpdateUIPlayerNamePosition(List<IPlayer> playerALL)
    {
        // List index i drives label i, so the list must not be longer than RANK_COUNT; labels past
        // the list's end keep their last text and position.
        for (int i = 0; i < playerALL.Count; i++)
        {
            IPlayer player = playerALL[i];
            Vector2 posTemp = player.Tf_name.position;
            Vector2 pos2 = WorldToUGUIPosition(tfCanvas.GetComponent<RectTransform>(), uiCamera, posTemp);
            array_playerName[i].rectTf.localPosition = pos2;
            // A reviving player's label is still moved but blanked; the local player shows
            // MachManager's self name instead of Str_name.
            if (player.B_Resurgence)
            {
                array_playerName[i].textName.text = string.Empty;
                continue;
            }

            if (player.B_playerSelf)
            {
                array_playerName[i].textName.text = UnitySingleton<MachManager>.Instance.Str_nameTrashSelf;
            }
            else
            {
                array_playerName[i].textName.text = player.Str_name;
            }
        }
    }

    private void UpdateUIGarbageNamePosition(int index, Garbage garbage)
    {
        NameItemComponent nameItem = array_garbageName[index];

        // Off-screen or changing garbage only has its text cleared; the label is not moved until
        // it shows again.
        if (IsInView(garbage.transform.position) == false || garbage.B_changeTime)
        {
            nameItem.textName.text = string.Empty;
            return;
        }

        Vector2 pos = WorldToUGUIPosition(tfCanvas.GetComponent<RectTransform>(), uiCamera, garbage.Tf_name.position);
        nameItem.rectTf.localPosition = pos;
        nameItem.textName.text = garbage.Str_garbageName;
    }

    private Vector2 World2UI(Vector3 worldPos)
    {
        Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 basePos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tfCanvas.GetComponent<RectTransform>(), screenPos, uiCamera, out basePos);

        return basePos;
    }

    private Vector2 WorldToUGUIPosition(RectTransform canvasRectTransform, Camera camera, Vector3 worldPosition)
    {
        // Viewport coordinates run 0 to 1 from the bottom-left, so scaling by the canvas size
        // measures from the lower-left corner; viewport (0.5, 0.25) on a 1080×1920 canvas gives
        // (540, 480).
        var viewportPosition = camera.WorldToViewportPoint(worldPosition);
        return new Vector2(
            canvasRectTransform.rect.width * viewportPosition.x,
            canvasRectTransform.rect.height * viewportPosition.y);
    }

    // 判断目标对象是否进入视野
    public bool IsInView(Vector3 worldPos)
    {
        // A positive dot product puts the point in front of the camera; the viewport test then
        // needs x and y inside 0 to 1, edges included.
        var viewportPos = uiCamera.WorldToViewportPoint(worldPos);
        Vector3 dir = (worldPos - tfCamera.position).normalized;
        float dot = Vector3.Dot(tfCamera.forward, dir);
        if (dot > 0.0f && viewportPos.x >= 0 && viewportPos.x <= 1 && viewportPos.y >= 0 && viewportPos.y <= 1)
        {
            return true;
        }
        return false;
    }

    // 在地图范围内随机获取与所有建筑物距离不小于3的二维坐标
    public Vector2 GetPos()
    {
        // Draws random points until one is at least 3 units from every building; the inner loop
        // breaks at the first building that is too close and returns only after the last index
        // passes. Distance uses only x and y, so z is dropped.
        Vector2 pos;

        while (true)
        {
            pos = new Vector2(UnityEngine.Random.Range(leftButtomPosition.x, rightUpPosition.x), UnityEngine.Random.Range(leftButtomPosition.y, rightUpPosition.y));
            for (int i = 0; i < array_tfBuilding.Length; i++)
            {
                if (Vector2.Distance(pos, array_tfBuilding[i].position) < 3f)
                {
                    break;
                }
                if (i == array_tfBuilding.Length - 1)
                    return pos;
            }
        }
    }

    // 指针控制
    public void SetOthersAt(Vector3 playerPosition, Vector3 otherPosition)
    {
        // Flattens both positions onto the ground plane, then maps world x and z to screen x and
        // y.
        var from_self_to_dest = new Vector3(otherPosition.x, 0, otherPosition.z) - new Vector3(playerPosition.x, 0, playerPosition.z);
        from_self_to_dest = new Vector3(from_self_to_dest.x, from_self_to_dest.z, 0);

        // The angle in degrees from screen up, signed by the cross product's z: positive
        // counterclockwise.
        float angle = Vector3.Angle(new Vector3(0, 1, 0), from_self_to_dest);
        Vector3 cross = Vector3.Cross(new Vector3(0, 1, 0), from_self_to_dest);
        angle *= Mathf.Sign(Vector3.Dot(cross, new Vector3(0, 0, 1)));

        //将三角形框移到屏幕边缘 (留10像素的空隙)
        from_self_to_dest = from_self_to_dest.normalized * (Screen.width > Screen.height ? Screen.width - 10 : Screen.height - 10);
        // Screen.width / 6 is integer division, so on a 1080-wide screen x is clamped to ±180.
        from_self_to_dest.x = Mathf.Clamp(from_self_to_dest.x, -Screen.width / 6, Screen.width / 6);
        from_self_to_dest.y = Mathf.Clamp(from_self_to_dest.y, -Screen.height / 6, Screen.height / 6);

    }
}
