/*
 * Controls the local player, moving it each physics step along the joystick axis unless the game
 * is over or stopped. Touching food scores or penalises by type and shows a tip. Touching an AI
 * kills whichever is smaller, checked both on entry and on every step of overlap. Each trigger
 * entry updates the camera zoom level from the score. Dead saves score and scale so that
 * ImmediatelyResurgence can restore them while PlayerManager runs the timed respawn.
 */
using System;
using UnityEngine;

public class PlayerSelf : IPlayer
{
    public EasyJoystick easyJoystick;

    public override void Init(string name, TrashEnum trashEnum, float speed, int rankNum, int scoreNormalChange, int scoreKillChange, float originalScale, float changeScale, bool isSelfPlayer)
    {
        base.Init(name, trashEnum, speed, rankNum, scoreNormalChange, scoreKillChange, originalScale, changeScale, isSelfPlayer);
    }

    void FixedUpdate()
    {
        if (UnitySingleton<GameController>.Instance.B_gameOver || UnitySingleton<GameController>.Instance.B_gameStop)
            return;
        UpdateRotationAndMove();
    }

    void UpdateRotationAndMove()
    {
        // Fetched on first use, because AddComponent at spawn leaves this field null.
        if (easyJoystick == null)
            easyJoystick = UnitySingleton<GameController>.Instance.easyJoystick;

        Vector3 v3Dir = easyJoystick.JoystickAxis;
        Q_quaternion = Quaternion.Euler(v3Dir);

        // A centred stick stops movement and keeps the current facing.
        if (v3Dir == Vector3.zero)
            return;
        else
        {
            if (v3Dir.x > 0)
            {
                transform.localScale = new Vector3(-F_originalScale, F_originalScale, 0);
            }
            else if (v3Dir.x < 0)
            {
                transform.localScale = new Vector3(F_originalScale, F_originalScale, 0);
            }
            transform.position += v3Dir.normalized * F_speed * Time.deltaTime;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Food")
        {
            Garbage garbage = collision.gameObject.GetComponent<Garbage>();
            if (garbage.E_garbageType.ToString().Equals(E_trashType.ToString()))
            {
                EatGarbage();
                // Shows a correct-answer tip carrying I_scoreNormalChange points.
                EventCenter.Broadcast(EGameEvent.eGameEvent_UITipShow, "答对了" + I_scoreNormalChange + "分");
            }
            else
            {
                BeAttacked();
                EventCenter.Broadcast(EGameEvent.eGameEvent_UIBeAttackShow);
            }
            // Food is relocated unless the player is respawning or the food has B_changeTime set.
            if (!B_Resurgence && !garbage.B_changeTime)
            {
                EventCenter.Broadcast(EGameEvent.eGameEvent_GarbagePosChange, garbage, transform);
            }
        }
        else if (collision.tag == "AI")
        {
            PlayerAI enemy = collision.transform.GetComponent<PlayerAI>();
            // A larger player kills an AI that is neither invulnerable nor respawning. It gains
            // 20% of the AI's score, truncated. The AI's Dead then starts its respawn, and
            // PlayerPosChange pulls it into this player.
            if (F_originalScale > enemy.F_originalScale && !enemy.B_invulnerability && !enemy.B_Resurgence)
            {
                KillEnemy((int)(enemy.I_score * 0.2f));
                enemy.Dead();
                EventCenter.Broadcast<IPlayer, IPlayer>(EGameEvent.eGameEvent_UIKillShow, this, enemy);
                EventCenter.Broadcast<IPlayer, Transform>(EGameEvent.eGameEvent_PlayerPosChange, enemy, transform);
            }
            else if (F_originalScale < enemy.F_originalScale && !B_invulnerability && !B_Resurgence)
            {
                // A smaller, unprotected player dies, and the AI gains 20% of this player's score.
                Dead();
                enemy.KillEnemy((int)(I_score * 0.2f));
                EventCenter.Broadcast<IPlayer, IPlayer>(EGameEvent.eGameEvent_UIKillShow, enemy, this);
            }
        }
        // Runs after every trigger entry, including food, so the zoom follows the new score.
        CheckAdjustCamera();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Repeats the entry check on each step of overlap, so contact that began during
        // invulnerability or respawn resolves once that protection ends.
        if (collision.tag == "AI")
        {
            PlayerAI enemy = collision.transform.GetComponent<PlayerAI>();
            if (F_originalScale > enemy.F_originalScale && !enemy.B_invulnerability && !enemy.B_Resurgence)
            {
                KillEnemy((int)(enemy.I_score * 0.2f));
                enemy.Dead();
                EventCenter.Broadcast<IPlayer, IPlayer>(EGameEvent.eGameEvent_UIKillShow, this, enemy);
                EventCenter.Broadcast<IPlayer, Transform>(EGameEvent.eGameEvent_PlayerPosChange, enemy, transform);
            }
            else if (F_originalScale < enemy.F_originalScale && !B_invulnerability && !B_Resurgence)
            {
                Dead();
                enemy.KillEnemy((int)(I_score * 0.2f));
                EventCenter.Broadcast<IPlayer, IPlayer>(EGameEvent.eGameEvent_UIKillShow, enemy, this);
            }
        }
    }

    void CheckAdjustCamera()
    {
        // The zoom level is the number of whole ADJUST_CAMERA_SCORE steps in the score. With a
        // step of 100, a score of 250 gives 2.
        double currAdjustCameraSize = Math.Floor(I_score / GameDefine.ADJUST_CAMERA_SCORE);//一定分数调节一次镜头
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIAdjustCamera, (int)currAdjustCameraSize);
    }

    public override void EatGarbage(bool killEffect = true)
    {
        base.EatGarbage(killEffect);
    }

    public override void KillEnemy(int addScore)
    {
        base.KillEnemy(addScore);
    }

    public override void BeAttacked()
    {
        base.BeAttacked();
    }

    public override void Dead()
    {
        // Cleared so that the respawn coroutine re-initialises the entity unless an immediate
        // revive happens first.
        B_immediatelyResurgence = false;
        // Captured before base.Dead runs, so ImmediatelyResurgence can put these values back.
        I_resurgenceScore = I_score;
        F_resurgenceScale = F_originalScale;

        base.Dead();

        // The zoom returns to level 0 on death.
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIAdjustCamera, 0);

        EventCenter.Broadcast<IPlayer>(EGameEvent.eGameEvent_Resurgence, this);

        EventCenter.Broadcast(EGameEvent.eGameEvent_UIResurgenceShow, true);
    }

    public override void ImmediatelyResurgence()
    {
        base.ImmediatelyResurgence();
        // Set after the base call, so PlayerManager.Invulnerability skips InitEntity and the
        // restored score and scale stay.
        B_immediatelyResurgence = true;
        I_score = I_resurgenceScore;
        F_originalScale = F_resurgenceScale;
    }
}
