/*
 * Owns every player in the game scene. One physics step after start, it spawns the local player
 * and PLAYER_AI_COUNT AIs from MachManager's choices. Repeating timers then rank players every 0.1
 * s, grow off-screen AIs every 2 s, stage off-screen kills every 5 s and reset AIs that stray off
 * the map every 3 s. A per-frame check also sends one larger visible AI after the player. Deaths
 * arrive through the Resurgence event, which hides a player for five seconds and returns it
 * invulnerable.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerManager : UnitySingleton<PlayerManager>
{
    /// <summary>
    /// Re-sorted by score every 0.1 s, so indices follow rank, not spawn order.
    /// </summary>
    public List<PlayerAI> list_playerAI = new List<PlayerAI>();
    public List<IPlayer> list_playerAll = new List<IPlayer>();
    private List<PlayerAI> list_beChaseAI = new List<PlayerAI>();
    /// <summary>
    /// Stays true from the start of a chase until the cooldown after it ends, so only one AI chases
    /// at a time.
    /// </summary>
    private bool b_AIchase;
    public PlayerSelf playerSelf;
    private PlayerAI chaseAI;

    public Transform tf_playerSelfNode;
    public Transform tf_playerAINode;

    public Vector2 leftButtomPosition;//左下
    public Vector2 rightUpPosition;//右上

    void Start()
    {
        StartCoroutine(InitPlayerSelf());
        StartCoroutine(InitPlayerAI());
        AddEventListener();
        InvokeRepeating("UpdatePlayerInfo", 0.1f, 0.1f);
        InvokeRepeating("AIPlayerGrowUp", 2, 2);
        InvokeRepeating("CheckAIKill", 5, 5);
        InvokeRepeating("CheckAIPlayerOutMap", 3, 3);
    }

    private void OnDestroy()
    {
        RemoveEventListener();
    }

    void AddEventListener()
    {
        EventCenter.AddListener<IPlayer, Transform>(EGameEvent.eGameEvent_PlayerPosChange, ChangePlayerPos);
        EventCenter.AddListener<IPlayer>(EGameEvent.eGameEvent_Resurgence, Resurgence);
        EventCenter.AddListener(EGameEvent.eGameEvent_ImmediatelyResurgence, ImmediatelyResurgence);
    }

    void RemoveEventListener()
    {
        EventCenter.RemoveListener<IPlayer, Transform>(EGameEvent.eGameEvent_PlayerPosChange, ChangePlayerPos);
        EventCenter.RemoveListener<IPlayer>(EGameEvent.eGameEvent_Resurgence, Resurgence);
        EventCenter.RemoveListener(EGameEvent.eGameEvent_ImmediatelyResurgence, ImmediatelyResurgence);
    }

    private void Update()
    {
        // Runs before spawning finishes, but list_playerAI is empty until then, so the scan
        // touches nothing.
        CheckAIChase();
    }

    void FixedUpdate()
    {
        UpdateUIPlayerNamePos();
        UpdateChaseAIDir();
    }

    void UpdatePlayerInfo()
    {
        SortPlayer();
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIUpdateRankInfo, list_playerAll);
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIUpdatePlayerAISign, list_playerAI, playerSelf.transform);
    }

    /// <summary>
    /// Swap-sorts both lists in descending I_score. For scores 5, 9, 7: i = 0 swaps 5 and 9, giving
    /// 9, 5, 7; i = 1 swaps 5 and 7, giving 9, 7, 5.
    /// </summary>
    void SortPlayer()
    {
        for (int i = 0; i < list_playerAll.Count; i++)
        {
            for (int j = i + 1; j < list_playerAll.Count; j++)
            {
                if (list_playerAll[i].I_score < list_playerAll[j].I_score)
                {
                    IPlayer iPlayer = list_playerAll[i];
                    list_playerAll[i] = list_playerAll[j];
                    list_playerAll[j] = iPlayer;
                }
            }
        }
        for (int i = 0; i < list_playerAI.Count; i++)
        {
            for (int j = i + 1; j < list_playerAI.Count; j++)
            {
                if (list_playerAI[i].I_score < list_playerAI[j].I_score)
                {
                    PlayerAI playerAI = list_playerAI[i];
                    list_playerAI[i] = list_playerAI[j];
                    list_playerAI[j] = playerAI;
                }
            }
        }
    }

    void UpdateUIPlayerNamePos()
    {
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIUpdatePlayerNamePos, list_playerAll);
    }

    IEnumerator InitPlayerSelf()
    {
        yield return new WaitForFixedUpdate();
        GameObject _gameObjectPlayer = Singleton<ResourceLoader>.Instance.Load(GameDefine.PATH_PLAYER, tf_playerSelfNode);
        _gameObjectPlayer.name = "PlayerSelf";
        _gameObjectPlayer.tag = "Player";
        _gameObjectPlayer.GetComponent<SpriteRenderer>().sortingOrder = 0;
        // Only the local player's collider is made solid. AIs keep the prefab's setting.
        _gameObjectPlayer.GetComponent<Collider2D>().isTrigger = false;
        PlayerSelf ps = _gameObjectPlayer.AddComponent<PlayerSelf>();
        ps.Init(UnitySingleton<MachManager>.Instance.Str_namePlayerSelf, UnitySingleton<MachManager>.Instance.E_trashSelf, GameDefine.PLAYER_SPEED_SELF, GameDefine.RANK_COUNT, GameDefine.PLAYER_SCORE_NORMAL_SELF, GameDefine.PLAYER_SCORE_KILL_SELF, GameDefine.PLAYER_ORIGINAEL_SCALE_SELF, GameDefine.PLAYER_CHANGE_SCALE_SELF, true);
        playerSelf = ps;
        // Tells the camera to follow this player and resets the zoom level to 0.
        EventCenter.Broadcast(EGameEvent.eGameEvent_StartUpdateCamera, _gameObjectPlayer.transform);
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIAdjustCamera, 0);
    }

    IEnumerator InitPlayerAI()
    {
        list_playerAI.Clear();
        yield return new WaitForFixedUpdate();
        for (int i = 0; i < GameDefine.PLAYER_AI_COUNT; i++)
        {
            GameObject _gameObjectPlayer = Singleton<ResourceLoader>.Instance.Load(GameDefine.PATH_PLAYER, tf_playerAINode);
            _gameObjectPlayer.name = "PlayerAI" + i;
            _gameObjectPlayer.tag = "AI";
            // Sorting order i + 1 draws each AI above the local player at 0 and above
            // lower-numbered AIs.
            _gameObjectPlayer.GetComponent<SpriteRenderer>().sortingOrder = i + 1;
            PlayerAI playerAI = _gameObjectPlayer.AddComponent<PlayerAI>();
            // AI i takes MachManager's name and trash type at index i and starts with rank number
            // i.
            playerAI.Init(UnitySingleton<MachManager>.Instance.Array_namePlayerAI[i], UnitySingleton<MachManager>.Instance.List_trashEnumAI[i], GameDefine.PLAYER_SPEED_AI, i, GameDefine.PLAYER_SCORE_NORMAL_AI, GameDefine.PLAYER_SCORE_KILL_AI, GameDefine.PLAYER_ORIGINAEL_SCALE_AI, GameDefine.PLAYER_CHANGE_SCALE_AI, false);

            list_playerAI.Add(playerAI);
        }

        // playerSelf must already be set here, or the ranking list gets a null entry. The local
        // player goes first and the AIs follow.
        list_playerAll.Add(playerSelf);
        list_playerAll.AddRange(list_playerAI);
    }

    /// <summary>
    /// Compares scales. The larger player, if the other is not invulnerable, gains 20% of the
    /// loser's score, truncated, so a score of 47 gives 9. Equal scales do nothing.
    /// </summary>
    public void CheckKill(IPlayer player1, IPlayer player2)
    {
        if (player1.F_originalScale > player2.F_originalScale && !player2.B_invulnerability)
        {
            player1.KillEnemy((int)(player2.I_score * 0.2f));
            EventCenter.Broadcast(EGameEvent.eGameEvent_UIKillShow, player1, player2);
            // A beaten local player is not hidden here. The PlayerPosChange handler shrinks it
            // into the killer, hides it and gives it a new position.
            if (player2.B_playerSelf == true)
            {
                EventCenter.Broadcast(EGameEvent.eGameEvent_PlayerPosChange, player2, player1.transform);
            }
            else
            {
                player2.Dead();
                player2.gameObject.SetActive(false);
                ResetPos(player2);
            }
        }
        else if (player1.F_originalScale < player2.F_originalScale && !player1.B_invulnerability)
        {
            // The smaller player1 dies. Its Dead override starts the respawn through the
            // Resurgence event.
            player1.Dead();
            EventCenter.Broadcast(EGameEvent.eGameEvent_UIKillShow, player2, player1);
        }
    }

    void AIPlayerGrowUp()
    {
        for (int i = 0; i < list_playerAI.Count; i++)
        {
            // Active AIs off screen grow every 2 s as if they had eaten, passing false for
            // killEffect.
            if (!UnitySingleton<GameController>.Instance.IsInView(list_playerAI[i].transform.position) && list_playerAI[i].gameObject.activeSelf)
            {
                list_playerAI[i].EatGarbage(false);
            }
        }
    }

    void CheckAIKill()
    {
        List<PlayerAI> list_playerAIKill = new List<PlayerAI>();
        for (int i = 0; i < list_playerAI.Count; i++)
        {
            // Only off-screen AIs that are not respawning can fight here, so these kills happen
            // out of view.
            if (!UnitySingleton<GameController>.Instance.IsInView(list_playerAI[i].transform.position) && !list_playerAI[i].B_Resurgence)
            {
                list_playerAIKill.Add(list_playerAI[i]);
            }
        }
        for (int i = 0; i < list_playerAIKill.Count; i++)
        {
            for (int j = i + 1; j < list_playerAIKill.Count; j++)
            {
                if (list_playerAIKill[i].I_score < list_playerAIKill[j].I_score)
                {
                    PlayerAI playerAI = list_playerAIKill[i];
                    list_playerAIKill[i] = list_playerAIKill[j];
                    list_playerAIKill[j] = playerAI;
                }
            }
        }
        // After the descending sort, with exactly three candidates the second kills the third.
        // With more, the killer is index 1 or 2 and the victim index 3 or above, so the leader
        // never fights here and the killer always outranks the victim. With five candidates, the
        // killer is 1 or 2 and the victim 3 or 4. With fewer than three, nothing happens.
        if (list_playerAIKill.Count == 3)
        {
            AIKill(list_playerAIKill[1], list_playerAIKill[2]);
        }
        else if (list_playerAIKill.Count > 3)
        {
            AIKill(list_playerAIKill[Random.Range(1, 3)], list_playerAIKill[Random.Range(3, list_playerAIKill.Count)]);
        }
    }

    void AIKill(IPlayer player1, IPlayer player2)
    {
        // Same outcome as an AI loss in CheckKill: the killer gains 20% of the victim's score,
        // then the victim dies, is hidden and gets a new position.
        player1.KillEnemy((int)(player2.I_score * 0.2f));
        player2.Dead();
        player2.gameObject.SetActive(false);
        ResetPos(player2);
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIKillShow, player1, player2);
    }

    void AIKillExtraScore(IPlayer player)
    {
        player.ExtraScore();
    }

    void CheckAIChase()
    {
        // While a chase or its cooldown runs, no new chaser is picked.
        if (b_AIchase)
            return;
        List<PlayerAI> list_playerAIChase = new List<PlayerAI>();
        for (int i = 0; i < list_playerAI.Count; i++)
        {
            // The list is in rank order, so the chaser is the highest-scoring visible,
            // non-respawning AI that is larger than the local player.
            if (UnitySingleton<GameController>.Instance.IsInView(list_playerAI[i].transform.position) && !list_playerAI[i].B_Resurgence)
            {
                list_playerAIChase.Add(list_playerAI[i]);
                if (list_playerAI[i].F_originalScale > playerSelf.F_originalScale)
                {
                    chaseAI = list_playerAI[i];
                    StartCoroutine(AIChaseTime());
                    return;
                }
            }
        }
    }

    void UpdateChaseAIDir()
    {
        if (b_AIchase && chaseAI != null && !playerSelf.B_Resurgence)
        {
            // The raw offset is stored, and PlayerAI normalizes it, so distance does not change
            // speed. While the player respawns, the last direction is kept.
            chaseAI.V_dir = playerSelf.transform.position - chaseAI.transform.position;
        }
    }

    IEnumerator AIChaseTime()
    {
        b_AIchase = true;
        chaseAI.B_chase = true;
        // Integer Range excludes its maximum, so the chase lasts 2 to 6 seconds.
        yield return new WaitForSeconds(Random.Range(2, 7));
        chaseAI.B_chase = false;
        chaseAI = null;
        // b_AIchase stays true through this cooldown, which keeps CheckAIChase from starting
        // another chase.
        yield return new WaitForSeconds(GameDefine.AI_CHASE_NEXT_CHECK);
        b_AIchase = false;
    }

    void CheckAIPlayerOutMap()
    {
        for (int i = 0; i < list_playerAI.Count; i++)
        {
            if (!UnitySingleton<GameController>.Instance.IsInView(list_playerAI[i].transform.position))
            {
                // Resets off-screen AIs that drift beyond 23 units on either axis, for example x =
                // 24.
                if (list_playerAI[i].transform.position.x < -23 || list_playerAI[i].transform.position.x > 23 || list_playerAI[i].transform.position.y < -23 || list_playerAI[i].transform.position.y > 23)
                {
                    ResetPos(list_playerAI[i]);
                }
            }
        }
    }

    void ImmediatelyResurgence()
    {
        playerSelf.ImmediatelyResurgence();
        StartCoroutine(InvulnerabilityForIR(playerSelf));
    }

    IEnumerator InvulnerabilityForIR(IPlayer player)
    {
        // Half alpha marks the invulnerable window, which lasts 2.7 s after an immediate revive.
        player._SpriteRenderer.color = new Color(1, 1, 1, 0.5f);

        player.gameObject.SetActive(true);

        player.B_Resurgence = false;
        player.B_invulnerability = true;

        player.InitEntity(player.E_trashType, player.F_originalScale);

        yield return new WaitForSeconds(2.7f);
        player.B_invulnerability = false;

        player._SpriteRenderer.color = new Color(1, 1, 1, 1);
    }

    void Resurgence(IPlayer player)
    {
        StartCoroutine(Invulnerability(player));
    }

    IEnumerator Invulnerability(IPlayer player)
    {
        // Setting B_Resurgence first stops contact checks at once. The timeline is: hidden at 0.3
        // s, back at 5 s, vulnerable and opaque again at 7.7 s.
        player.B_Resurgence = true;
        yield return new WaitForSeconds(0.3f);
        player.gameObject.SetActive(false);
        player._SpriteRenderer.color = new Color(1, 1, 1, 0.5f);

        yield return new WaitForSeconds(4.7f);
        player.gameObject.SetActive(true);

        player.B_Resurgence = false;
        player.B_invulnerability = true;

        // After an immediate revive, the restored score and scale must stand, so the entity is
        // re-initialised only for a normal respawn.
        if (!player.B_immediatelyResurgence)
        {
            player.InitEntity(player.E_trashType, player.F_originalScale);
        }

        yield return new WaitForSeconds(2.7f);
        player.B_invulnerability = false;

        player._SpriteRenderer.color = new Color(1, 1, 1, 1);
    }

    public void ChangePlayerPos(IPlayer player, Transform tfPlayer)
    {
        StartCoroutine(PlayerEffect(player, tfPlayer));
    }

    public IEnumerator PlayerEffect(IPlayer player, Transform tfPlayer)
    {
        // Shrinks the victim to nothing while moving it onto the killer over 0.3 s, then hides it.
        // ResetPos restores the scale the tween set to zero.
        player.transform.DOScale(0, 0.3f);
        player.transform.DOMove(tfPlayer.position, 0.3f);
        yield return new WaitForSeconds(0.3f);
        player.gameObject.SetActive(false);
        ResetPos(player);
    }

    public void ResetPos(IPlayer player)
    {
        // A positive x scale resets the facing, and the new spot comes from GameController.GetPos.
        player.transform.localScale = new Vector3(player.F_originalScale, player.F_originalScale, 0);
        player.transform.localPosition = UnitySingleton<GameController>.Instance.GetPos();
    }
}
