/*
 * Points an edge-of-screen indicator at each AI player that is off screen, inside the margin or
 * behind the local player. Each indicator shows that AI's rank and is tinted by its trash type.
 * Start clones one indicator per AI from the "playerAIitem" template, and InitSignInfo, run 0.5 s
 * later, takes the AI list and local player transform from the player manager; the update event
 * can replace both later. Each frame, UpdateSign turns the direction to an AI into an angle around
 * the local player's up vector. It then finds where that ray leaves a rectangle inset f_devValue
 * pixels from the screen edges.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家AI指示器组件
/// </summary>
public class PlayerAISignItemComponent : MonoBehaviour
{
    /// <summary>
    /// 排名
    /// </summary>
    public Text textRankNum;
    /// <summary>
    /// 垃圾桶
    /// </summary>
    public Image imgTrash;
}

/// <summary>
/// 游戏玩家AI指示器
/// </summary>
public class UIPlayerAISign : MonoBehaviour
{
    private Transform tfPlayerSelf;
    private Transform tfPlayerAIItemParent;
    private Transform tfPlayerAIItem;
    /// <summary>
    /// 玩家AI数据列表
    /// </summary>
    private List<PlayerAI> list_PlayerAI = new List<PlayerAI>();
    /// <summary>
    /// 玩家AI指示器数组
    /// </summary>
    private PlayerAISignItemComponent[] array_playerAISign = new PlayerAISignItemComponent[GameDefine.PLAYER_AI_COUNT];
    /// <summary>
    /// AI指示垃圾颜色数组
    /// </summary>
    private Color[] array_trashColor = {
        new Color(0.22352941f, 0.38039216f, 0.7058824f), new Color(0.28235295f, 0.28235295f, 0.28235295f), new Color(0.19215687f, 0.6156863f, 0.38431373f), new Color(0.84705883f, 0.27450982f, 0.30588236f)
    };

    /// <summary>
    /// 游戏窗口尺寸
    /// </summary>
    private Vector2 uisize;
    /// <summary>
    /// ui摄影机
    /// </summary>
    public Camera uiCamera;
    /// <summary>
    /// 根画布
    /// </summary>
    public Transform tfCanvas;
    /// <summary>
    /// 指示器朝向
    /// </summary>
    public float f_direction;
    /// <summary>
    /// 叉积数值
    /// </summary>
    public Vector3 v_crossValue;
    
    /// <summary>
    /// 显示的宽度
    /// </summary>
    private float f_showWidth;
    /// <summary>
    /// 显示的高度
    /// </summary>
    private float f_showHeight;
    /// <summary>
    /// 延展消息范围
    /// </summary>
    private float f_devValue = 70f;
    /// <summary>
    /// 原始旋转
    /// </summary>
    private Quaternion q_originRot;

    private void Start()
    {
        InitSignComponent();
        Invoke("InitSignInfo", 0.5f);
        AddEventListener();
    }

    private void Update()
    {
        // Nothing runs until InitSignInfo or the update event has supplied the player and a
        // non-empty AI list.
        if (tfPlayerSelf == null || list_PlayerAI.Count == 0)
        {
            return;
        }
        for (int i = 0; i < GameDefine.PLAYER_AI_COUNT; i++)
        {
            // Slot i always shows list entry i, so the list needs at least PLAYER_AI_COUNT
            // entries.
            UpdateSign(list_PlayerAI[i], array_playerAISign[i], tfPlayerSelf);
        }
    }

    private void OnDestroy()
    {
        RemoveEventListener();
    }

    void AddEventListener()
    {
        EventCenter.AddListener<List<PlayerAI>, Transform>(EGameEvent.eGameEvent_UIUpdatePlayerAISign, UpdatePlayerAISign);
    }
    void RemoveEventListener()
    {
        EventCenter.RemoveListener<List<PlayerAI>, Transform>(EGameEvent.eGameEvent_UIUpdatePlayerAISign, UpdatePlayerAISign);
    }


    void InitSignComponent()
    {
        tfPlayerAIItemParent = transform;
        tfPlayerAIItem = transform.Find("playerAIitem");

        // 初始化游戏玩家AI指示
        for (int i = 0; i < GameDefine.PLAYER_AI_COUNT; i++)
        {
            GameObject go = Instantiate(tfPlayerAIItem.gameObject);
            go.transform.SetParent(tfPlayerAIItemParent);
            go.transform.localScale = Vector3.one * 0.7f;
            go.SetActive(true);

            var item = go.AddComponent<PlayerAISignItemComponent>();

            item.textRankNum = go.transform.Find("Text").GetComponent<Text>();
            item.imgTrash = go.transform.Find("imgTrash").GetComponent<Image>();

            array_playerAISign[i] = item;
        }

        uisize = UnitySingleton<GameController>.Instance.tfCanvas.GetComponent<RectTransform>().sizeDelta;

        // 计算实际显示的宽高
        f_showWidth = Screen.width / 2 - f_devValue;
        // Screen.width / 2 uses integer division; on a 1920×1080 screen the rectangle reaches 890
        // pixels sideways and 470 pixels vertically from the centre.
        f_showHeight = Screen.height / 2 - f_devValue;
    }

    void InitSignInfo()
    {
        list_PlayerAI = UnitySingleton<PlayerManager>.Instance.list_playerAI;
        tfPlayerSelf = UnitySingleton<PlayerManager>.Instance.playerSelf.transform;
    }

    /// <summary>
    /// 更新玩家AI
    /// </summary>
    /// <param name="_list_PlayerAI"></param>
    /// <param name="_tfPlayerSelf"></param>
    void UpdatePlayerAISign(List<PlayerAI> _list_PlayerAI, Transform _tfPlayerSelf)
    {
        list_PlayerAI = _list_PlayerAI;
        tfPlayerSelf = _tfPlayerSelf;
    }

    void UpdateSign(PlayerAI playeAI, PlayerAISignItemComponent playerAISign, Transform tfPlayerSelf)
    {
        if (playeAI.B_Resurgence)
        {
            playerAISign.gameObject.SetActive(false);
            return;
        }
        playerAISign.gameObject.SetActive(true);

        // 更新排名和垃圾类型
        playerAISign.textRankNum.text = playeAI.I_rankNum.ToString();
        // The trash type cast to int indexes the four colors, so only values 0 to 3 are valid.
        playerAISign.imgTrash.color = array_trashColor[(int)playeAI.E_trashType];

        Vector3 forwardSelf = tfPlayerSelf.forward;
        Vector3 forwardSelfToAI = (playeAI.transform.position - tfPlayerSelf.position).normalized; // 玩家本体到AI

        // 需要向上投影 -》计算点积 -》cos(2)
        // ==》 计算指示器在屏幕中的位置
        Vector3 tempProj = (forwardSelfToAI - forwardSelf);
        // Projecting onto the plane perpendicular to local forward keeps only the across-view part
        // of the direction; an AI straight to the right gives the local right vector.
        Vector3 forwardProj = (Vector3.ProjectOnPlane(tempProj, forwardSelf)).normalized;
        // 玩家self的上向量
        Vector3 upSelf = tfPlayerSelf.up;

        // Acos of this cosine gives 0 to 180 degrees from local up: 0 above, 90 level, 180 below,
        // with the same value for either side.
        f_direction = Vector3.Dot(upSelf, forwardProj);

        v_crossValue = Vector3.Cross(upSelf, forwardProj); // 求叉积方向

        f_direction = Mathf.Acos(f_direction) * Mathf.Rad2Deg; // 把弧度角换算为角度

        // In local axes, up crossed with right gives z = -1 and up crossed with left gives z = +1;
        // the sign test below uses this to mirror x to the left side.
        v_crossValue = tfPlayerSelf.InverseTransformDirection(v_crossValue);

        // 获得 wordToScreen
        Vector2 screenPointAI = Camera.main.WorldToScreenPoint(playeAI.transform.position);
        
        // 计算显示物体的逻辑
        if (screenPointAI.x < f_devValue || screenPointAI.x > Screen.width - f_devValue
            || screenPointAI.y < f_devValue || screenPointAI.y > Screen.height - f_devValue
            || Vector3.Dot(forwardSelf, forwardSelfToAI) < 0)
        {
            Vector3 postion = Vector3.zero; // 指示器在x=0和y=0的中心点的位置
            // Exactly 0 or 180 degrees pins the indicator at the top or bottom centre, where the
            // tangent below is undefined; the rotation is then left unchanged.
            if (f_direction == 0)
            {
                postion.y = f_showHeight;
            }
            else if (f_direction == 180)
            {
                postion.y = -f_showHeight;
            }
            else
            {
                // The angle is measured from the horizontal: f_direction 60 gives 30 degrees and
                // tan ≈ 0.577, so with height 470 the top edge is met at x ≈ 814, inside a width
                // of 890.
                float angleFromSide = 90 - f_direction;
                float tanAngle = Mathf.Tan(Mathf.Deg2Rad * angleFromSide);
                postion.x = f_showHeight / tanAngle;

                if (postion.x > -f_showWidth && postion.x < f_showWidth)
                {
                    postion.y = f_showHeight;

                    // Above 90 degrees the tangent is negative: 120 gives x ≈ -814, which is
                    // flipped and placed on the bottom edge.
                    if (f_direction > 90)
                    {
                        postion.y = -f_showHeight;
                        postion.x = postion.x * -1;
                    }
                }
                else
                {
                    // Side edge: f_direction 80 gives x ≈ 2666, too wide, so y = 890 × tan 10° ≈
                    // 157 and x becomes 890; past 90 degrees y comes out negative.
                    postion.y = f_showWidth * tanAngle;

                    if (postion.y > -f_showHeight && postion.y < f_showHeight)
                    {
                        postion.x = f_showWidth;
                    }
                }

                // 根据 v_crossValue 的值，改变指示器的方向
                if (v_crossValue.z > 0)
                {
                    postion.x = -postion.x;
                }

                // 指示器在边界
                if (postion.x == f_showWidth)
                {
                    // Equality is exact here because x or y were assigned these very values above;
                    // side edges are tested first, and the rank text is counter-rotated so it
                    // stays upright.
                    playerAISign.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    playerAISign.textRankNum.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -180));
                }
                else if (postion.x == -f_showWidth)
                {
                    playerAISign.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    playerAISign.textRankNum.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }
                else if (postion.y == f_showHeight)
                {
                    playerAISign.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                    playerAISign.textRankNum.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                }
                else if (postion.y == -f_showHeight)
                {
                    playerAISign.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    playerAISign.textRankNum.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                }
            }

            // 这里的position是世界坐标系的数值，要转换为屏幕坐标系的数值
            Vector2 screenPos;
            // Scales the pixel offset to canvas units; for example, a 1920-wide canvas on a
            // 960-pixel screen doubles x.
            screenPos.x = postion.x * (uisize.x / Screen.width);
            screenPos.y = postion.y * (uisize.y / Screen.height);
            playerAISign.transform.localPosition = screenPos;
        }
        else
        {
            // Visible AIs ahead of the player need no indicator.
            playerAISign.gameObject.SetActive(false);
        }
    }
}
