/*
 * Shows a fixed set of ranking rows cloned from a template child and fills them from a shared
 * player list. Start builds the rows, schedules InitRankInfo 0.5 s later to take the player
 * manager's full list, and subscribes to events. Each rank-info event replaces the list and
 * rewrites the rows in list order, also storing each player's 1-based rank. Game over sends the
 * current list to the settlement screen and hides this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏排名信息显示管理类
/// </summary>
public class RankManager : MonoBehaviour
{
    /// <summary>
    /// 排名信息父节点
    /// </summary>
    private Transform tfRankItmParent;
    /// <summary>
    /// 排名信息克隆模型容器
    /// </summary>
    private Transform tfRankItem;
    /// <summary>
    /// 游戏玩家信息列表
    /// </summary>
    private List<IPlayer> list_Player = new List<IPlayer>();
    /// <summary>
    /// 玩家排名组件数组
    /// </summary>
    private RankItemComponent[] array_rankItem = new RankItemComponent[GameDefine.RANK_COUNT];
    /// <summary>
    /// 垃圾类型数组
    /// </summary>
    private Sprite[] array_trash = new Sprite[GameDefine.TRASH_COUNT];

    private void Start()
    {
        InitRankComponent();
        // Invoke finds the method by this string at run time, so the string must match
        // InitRankInfo's name.
        Invoke("InitRankInfo", 0.5f);
        // Listeners are added after the rows exist, because UpdateRank writes into array_rankItem.
        AddEventListener();
    }

    private void OnDestroy()
    {
        RemoveEventListener();
    }

    void AddEventListener()
    {
        EventCenter.AddListener<List<IPlayer>>(EGameEvent.eGameEvent_UIUpdateRankInfo, UpdateRankInfo);
        EventCenter.AddListener(EGameEvent.eGameEvent_GameOver, GameOver);
    }
    void RemoveEventListener()
    {
        EventCenter.RemoveListener<List<IPlayer>>(EGameEvent.eGameEvent_UIUpdateRankInfo, UpdateRankInfo);
        EventCenter.RemoveListener(EGameEvent.eGameEvent_GameOver, GameOver);
    }

    void GameOver()
    {
        EventCenter.Broadcast(EGameEvent.eGameEvent_UISettleShow, list_Player);
        gameObject.SetActive(false);
    }

    void InitRankComponent()
    {
        // 获取排名信息父节点和克隆模型组件
        tfRankItmParent = transform;
        tfRankItem = transform.Find("rankItem");

        // 初始化游戏玩家可视化内容
        for (int i = 0; i < GameDefine.RANK_COUNT; i++)
        {
            // Clones join the template's parent, so the template remains a sibling of the rows.
            GameObject go = Instantiate(tfRankItem.gameObject);
            go.transform.SetParent(tfRankItmParent);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            var item = go.AddComponent<RankItemComponent>();

            // The row's rank label is fixed here as i + 1, for example 1 for the top row, and
            // never changes afterwards.
            go.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
            item.textName = go.transform.Find("name").GetComponent<Text>();
            item.imgTrash = go.transform.Find("imgTrash").GetComponent<Image>();
            item.textScore = go.transform.Find("score").GetComponent<Text>();
            item.imgBg = go.GetComponent<Image>();

            array_rankItem[i] = item;
        }

        array_trash = UnitySingleton<MachManager>.Instance.Array_trashSprite;
    }

    void InitRankInfo()
    {
        list_Player = UnitySingleton<PlayerManager>.Instance.list_playerAll;
    }

    void UpdateRankInfo(List<IPlayer> players)
    {
        // 更新游戏玩家信息
        list_Player = players;
        UpdateRank();
    }

    void UpdateRank()
    {
        // At most 8 players: array_rankItem has 8 slots. Rows past the list count keep their previous
        // contents.
        for (int i = 0; i < list_Player.Count; i++)
        {
            array_rankItem[i].textName.text = list_Player[i].Str_name;
            array_rankItem[i].textScore.text = list_Player[i].I_score.ToString();
            // The trash type cast to int indexes array_trash, so every value must lie within the
            // array's length.
            array_rankItem[i].imgTrash.sprite = array_trash[(int)list_Player[i].E_trashType];
            // Only the local player's row shows its background.
            array_rankItem[i].imgBg.enabled = list_Player[i].B_playerSelf;
            // This same I_rankNum is the number shown on the AI indicators in UIPlayerAISign.
            list_Player[i].I_rankNum = i + 1;
        }
    }
}
