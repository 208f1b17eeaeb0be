/*
 * Holds one player's name, trash type, speed, score, kill and death counts, size limits and state
 * flags, and applies game events to them. Init stores the tuning values and calls InitEntity,
 * which caches components, fires the animator trigger for the trash type and places the player at
 * a random local position. Eating, bonuses and kills raise score and size, while a hit lowers both
 * with floors. Death counts up and resets score and size. Size is stored in F_originalScale and
 * copied to transform.localScale on each change; growth is capped at F_maxScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IPlayer : MonoBehaviour
{
    /// <summary>
    /// 名称
    /// </summary>
    string s_name;

    /// <summary>
    /// 垃圾类型
    /// </summary>
    TrashEnum e_trashType;

    /// <summary>
    /// 速度
    /// </summary>
    private float f_speed;

    /// <summary>
    /// 排名
    /// </summary>
    private int i_rankNum;

    /// <summary>
    /// 积分数
    /// </summary>
    private int i_score;

    /// <summary>
    /// 杀敌数
    /// </summary>
    private int i_killEnemyNum;

    /// <summary>
    /// 死亡次数
    /// </summary>
    private int i_deadNum;

    /// <summary>
    /// 吃垃圾增加的积分
    /// </summary>
    private int i_scoreNormalChange;

    /// <summary>
    /// 杀敌增加的积分
    /// </summary>
    private int i_scoreKillChange;

    /// <summary>
    /// 初始大小
    /// </summary>
    private float f_originalScale;

    /// <summary>
    /// 改变的大小
    /// </summary>
    private float f_changeScale;

    /// <summary>
    /// 最小值
    /// </summary>
    private float f_minScale;

    /// <summary>
    /// 最大值
    /// </summary>
    private float f_maxScale;

    /// <summary>
    /// 玩家自己
    /// </summary>
    private bool b_playerSelf;

    /// <summary>
    /// 重生
    /// </summary>
    private bool b_Resurgence;

    /// <summary>
    /// 无敌
    /// </summary>
    private bool b_invulnerability;

    /// <summary>
    /// 立即重生
    /// </summary>
    private bool b_immediatelyResurgence;

    /// <summary>
    /// 立即重生启动分数
    /// </summary>
    private int i_resurgenceScore;

    /// <summary>
    /// 立即重生启动大小
    /// </summary>
    private float f_resurgenceScale;

    public string Str_name { get => s_name; set => s_name = value; }
    public TrashEnum E_trashType { get => e_trashType; set => e_trashType = value; }
    public float F_speed { get => f_speed; set => f_speed = value; }
    public int I_rankNum { get => i_rankNum; set => i_rankNum = value; }
    public int I_score { get => i_score; set => i_score = value; }
    public int I_killEnemyNum { get => i_killEnemyNum; set => i_killEnemyNum = value; }
    public int I_deadNum { get => i_deadNum; set => i_deadNum = value; }
    /// <summary>
    /// F_originalScale is the current size, not only the starting one: AddBody, ReduceBody and
    /// ResetData all change it, and the transform scale is set from it.
    /// </summary>
    public float F_originalScale { get => f_originalScale; set => f_originalScale = value; }
    public float F_changeScale { get => f_changeScale; set => f_changeScale = value; }
    public float F_minScale { get => f_minScale; set => f_minScale = value; }
    public float F_maxScale { get => f_maxScale; set => f_maxScale = value; }
    public int I_scoreNormalChange { get => i_scoreNormalChange; set => i_scoreNormalChange = value; }
    public int I_scoreKillChange { get => i_scoreKillChange; set => i_scoreKillChange = value; }

    public bool B_playerSelf { get => b_playerSelf; set => b_playerSelf = value; }
    public bool B_invulnerability { get => b_invulnerability; set => b_invulnerability = value; }
    public bool B_Resurgence { get => b_Resurgence; set => b_Resurgence = value; }
    public int I_resurgenceScore { get => i_resurgenceScore; set => i_resurgenceScore = value; }
    public float F_resurgenceScale { get => f_resurgenceScale; set => f_resurgenceScale = value; }
    public bool B_immediatelyResurgence { get => b_immediatelyResurgence; set => b_immediatelyResurgence = value; }
    public SpriteRenderer _SpriteRenderer { get => _spriteRenderer; set => _spriteRenderer = value; }
    public Quaternion Q_quaternion { get => _quaternion; set => _quaternion = value; }
    public Transform Tf_name { get => tf_name; set => tf_name = value; }

    Quaternion _quaternion;

    SpriteRenderer _spriteRenderer;

    /// <summary>
    /// Created by ShowKillEffect on first use as a child of this player and reused after that; null
    /// until then.
    /// </summary>
    Transform tf_killAni;
    Collider2D collider2;

    Transform tf_name;

    /// <summary>
    /// 玩家初始化
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="trashEnum">垃圾类型</param>
    /// <param name="speed">速度</param>
    /// <param name="rankNum">初始排名</param>
    /// <param name="scoreNormalChange">吃垃圾增长得分</param>
    /// <param name="scoreKillChange">杀敌增长得分</param>
    /// <param name="originalScale">初始大小</param>
    /// <param name="changeScale">改变大小</param>
    /// <param name="isSelfPlayer">是否自由玩家</param>
    public virtual void Init(string name, TrashEnum trashEnum, float speed, int rankNum, int scoreNormalChange, int scoreKillChange, float originalScale, float changeScale, bool isSelfPlayer)
    {
        Str_name = name;
        E_trashType = trashEnum;
        F_speed = speed;
        I_scoreNormalChange = scoreNormalChange;
        I_scoreKillChange = scoreKillChange;
        F_originalScale = originalScale;
        F_changeScale = changeScale;
        B_playerSelf = isSelfPlayer;
        F_maxScale = GameDefine.PLAYER_MAX_SCALE;
        F_minScale = GameDefine.PLAYER_MIN_SCALE;

        //初始化人物
        InitEntity(trashEnum, originalScale);
    }

    /// <summary>
    /// 初始化人物
    /// </summary>
    /// <param name="trashEnum"></param>
    /// <param name="originalScale"></param>
    public void InitEntity(TrashEnum trashEnum, float originalScale = 0.2f)
    {
        _SpriteRenderer = GetComponent<SpriteRenderer>();
        collider2 = GetComponent<Collider2D>();
        Tf_name = transform.Find("namePos");
        // The trigger name is the trash type's name, e.g. TrashEnum.Wet fires "Wet".
        GetComponent<Animator>().SetTrigger(trashEnum.ToString());
        transform.localScale = new Vector3(originalScale, originalScale, 0);
        // Float Random.Range gives a local position anywhere from -20 to 20 on each axis, relative
        // to the parent.
        transform.localPosition = new Vector3(Random.Range(-20f, 20f), Random.Range(-20f, 20f), 0);
    }

    /// <summary>
    /// 角色吃垃圾
    /// </summary>
    /// <param name="killEffect">吃垃圾动画</param>
    public virtual void EatGarbage(bool killEffect = true)
    {
        // Score grows by I_scoreNormalChange and size by F_changeScale; the effect is skipped when
        // killEffect is false.
        AddScore(I_scoreNormalChange);
        AddBody();
        if (killEffect)
        {
            StartCoroutine(ShowKillEffect());
        }
    }

    public virtual void ExtraScore()
    {
        // Uses fixed GameDefine amounts instead of this player's own change values, and plays no
        // effect.
        AddScore(GameDefine.PLAYER_SCORE_EXTRA_AI);
        AddBody(GameDefine.PLAYER_SCORE_EXTRA_BODY);
    }

    /// <summary>
    /// 角色杀敌
    /// </summary>
    /// <param name="addScore">加分</param>
    public virtual void KillEnemy(int addScore)
    {
        // Unlike eating, the score gain comes from the caller; size still grows by F_changeScale.
        AddScore(addScore);
        AddBody();
        AddKillEnemyNum();
        StartCoroutine(ShowKillEffect());
    }

    /// <summary>
    /// 角色被攻击
    /// </summary>
    public virtual void BeAttacked()
    {
        // The score lost per hit equals the per-meal gain, and ReduceScore keeps it from going
        // below 0.
        ReduceBody();
        ReduceScore(I_scoreNormalChange);
    }

    /// <summary>
    /// 角色死亡
    /// </summary>
    public virtual void Dead()
    {
        // Score goes to 0 and size to 0.2, and the transform and effect are updated to match; kill
        // and death counts are kept.
        AddDeadNum();
        ResetData();
        ResetPlayer();
    }

    /// <summary>
    /// 角色重生
    /// </summary>
    public virtual void ImmediatelyResurgence()
    {
    }

    /// <summary>
    /// 重置玩家状态数据
    /// </summary>
    public void ResetData()
    {
        I_score = 0;
        // A fixed 0.2, matching InitEntity's default parameter, regardless of the originalScale
        // passed to Init.
        F_originalScale = 0.2f;
    }

    /// <summary>
    /// 重置玩家状态形变
    /// </summary>
    public void ResetPlayer()
    {
        transform.localScale = new Vector3(F_originalScale, F_originalScale, 0);
        // The effect exists only after it has been shown once, so players that never showed it
        // skip this step.
        if (tf_killAni)
            tf_killAni.gameObject.SetActive(false);
    }

    /// <summary>
    /// 增加体积 
    /// </summary>
    public void AddBody()
    {
        // Example: with a change of 0.05 and a maximum of 1.0, a size of 0.2 becomes 0.25, but
        // 0.98 becomes 1.03 and is capped to 1.0.
        F_originalScale += F_changeScale;
        if (F_originalScale > F_maxScale)
        {
            F_originalScale = F_maxScale;
        }
        transform.localScale = new Vector3(F_originalScale, F_originalScale, 0);
    }

    /// <summary>
    /// 受伤减少体积
    /// </summary>
    public void ReduceBody()
    {
        // Below the minimum, only the displayed size is clamped and the stored value is kept. A hit
        // stops at the minimum: from 0.15 with a change of 0.05, the size drops to 0.14.
        if (F_originalScale < F_minScale)
        {
            transform.localScale = new Vector3(F_minScale, F_minScale, 0);
        }
        else
        {
            // For example, 0.3 with a change of 0.05 becomes 0.25; any result under F_minScale is
            // raised to F_minScale.
            F_originalScale -= F_changeScale;
            if (F_originalScale < F_minScale)
            {
                F_originalScale = F_minScale;
            }
            transform.localScale = new Vector3(F_originalScale, F_originalScale, 0);
        }
    }

    /// <summary>
    /// Same cap as AddBody(), but the growth amount comes from the caller instead of F_changeScale.
    /// </summary>
    public void AddBody(float bodyScale)
    {
        F_originalScale += bodyScale;
        if (F_originalScale > F_maxScale)
        {
            F_originalScale = F_maxScale;
        }
        transform.localScale = new Vector3(F_originalScale, F_originalScale, 0);
    }

    public void AddScore(int score)
    {
        I_score += score; //每次加分
    }

    public void ReduceScore(int score)
    {
        // Example: a score of 3 reduced by 5 ends at 0, not -2.
        I_score -= score; //每次减分

        if (I_score <= 0)
        {
            I_score = 0; //不能减成负数
        }
    }

    public void AddKillEnemyNum()
    {
        I_killEnemyNum++;
    }

    public void AddDeadNum()
    {
        I_deadNum++;
    }

    IEnumerator ShowKillEffect()
    {
        if(tf_killAni == null)
        {
            // Loaded once and kept as a child at 2.5 times the player's scale, so it grows and
            // shrinks with the player.
            tf_killAni = Singleton<ResourceLoader>.Instance.Load(GameDefine.PATH_KILL_EFFECT, transform).transform;
            tf_killAni.localScale = new Vector3(2.5f, 2.5f, 0);
        }

        tf_killAni.gameObject.SetActive(true);
        // Visible for 0.5 seconds, then hidden again.
        yield return new WaitForSeconds(0.5f);
        tf_killAni.gameObject.SetActive(false);
    }
}
