/*
 * Moves a computer-controlled player along a heading held in Q_quaternion. It turns randomly
 * within 90 degrees every 1.5 seconds and reverses at Border. While PlayerManager sets B_chase, it
 * follows V_dir instead. Food contact scores or penalises it only while it is on screen, and
 * contact between two AIs is settled through PlayerManager.CheckKill.
 */
using UnityEngine;

public class PlayerAI : IPlayer
{
    private Vector3 v_dir;
    private bool b_chase;

    public Vector3 V_dir { get => v_dir; set => v_dir = value; }
    public bool B_chase { get => b_chase; set => b_chase = value; }

    public override void Init(string name, TrashEnum trashEnum, float speed, int rankNum, int scoreNormalChange, int scoreKillChange, float originalScale, float changeScale, bool isSelfPlayer)
    {
        base.Init(name, trashEnum, speed, rankNum, scoreNormalChange, scoreKillChange, originalScale, changeScale, isSelfPlayer);
        InvokeRepeating("AIForwardDirection", 1.5f, 1.5f);
        InvokeRepeating("AIToPlayerSelf", 3f, 3f);
    }

    private void FixedUpdate()
    {
        if (UnitySingleton<GameController>.Instance.B_gameOver)
            return;
        UpdateRotationAndMove();
    }

    void UpdateRotationAndMove()
    {
        // The heading comes from rotating the up vector by the stored rotation. In chase mode,
        // V_dir, refreshed each physics step by PlayerManager, replaces it.
        Vector3 v3Dir = Q_quaternion * Vector3.up;

        if (B_chase)
        {
            v3Dir = V_dir;
        }

        // A positive x flips the sprite through a negative x scale. An exactly vertical heading
        // keeps the last facing.
        if (v3Dir.x > 0)
        {
            transform.localScale = new Vector3(-F_originalScale, F_originalScale, 0);
        }
        else if (v3Dir.x < 0)
        {
            transform.localScale = new Vector3(F_originalScale, F_originalScale, 0);
        }
        // The direction is normalized, so speed is F_speed units per second whatever the length of
        // V_dir.
        transform.position += v3Dir.normalized * F_speed * Time.deltaTime;
    }

    void AIForwardDirection()
    {
        Vector3 eulerAnglesNow = Q_quaternion.eulerAngles;
        // The new heading lies within 90 degrees either side of the current one. At z = 30, it
        // falls between -60 and 120.
        eulerAnglesNow.z = UnityEngine.Random.Range(eulerAnglesNow.z - 90, eulerAnglesNow.z + 90);
        Q_quaternion = Quaternion.Euler(eulerAnglesNow);
    }

    void AINegativeDirection()
    {
        Vector3 eulerAnglesNow = Q_quaternion.eulerAngles;
        eulerAnglesNow.z = eulerAnglesNow.z + 180;
        Q_quaternion = Quaternion.Euler(eulerAnglesNow);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Food")
        {
            // Off-screen AIs ignore food here. PlayerManager.AIPlayerGrowUp grows them instead.
            if (!UnitySingleton<GameController>.Instance.IsInView(transform.position))
                return;
            Garbage garbage = collision.gameObject.GetComponent<Garbage>();
            // Garbage and trash types are matched by enum name, not by value.
            if (garbage.E_garbageType.ToString().Equals(E_trashType.ToString()))
            {
                EatGarbage();
            }
            else
            {
                BeAttacked();
            }
            // Asks for the food to be moved unless this AI is respawning or the food is flagged
            // B_changeTime.
            if (!B_Resurgence && !garbage.B_changeTime)
            {
                EventCenter.Broadcast(EGameEvent.eGameEvent_GarbagePosChange, garbage, transform);
            }
        }
        else if (collision.tag == "Border")
        {
            AINegativeDirection();
        }
        else if (collision.tag == "AI")
        {
            PlayerAI enemy = collision.transform.GetComponent<PlayerAI>();
            // Both AIs get this message, so only the larger one settles the fight.
            if (F_originalScale > enemy.F_originalScale)
                UnitySingleton<PlayerManager>.Instance.CheckKill(this,enemy);
        }
    }

    public override void EatGarbage(bool killEffect = true)
    {
        base.EatGarbage(killEffect);
    }

    public override void BeAttacked()
    {
        base.BeAttacked();
    }

    public override void KillEnemy(int addScore)
    {
        base.KillEnemy(addScore);
    }

    public override void Dead()
    {
        base.Dead();
        // PlayerManager.Resurgence answers this event by hiding the AI and later bringing it back
        // invulnerable.
        EventCenter.Broadcast<IPlayer>(EGameEvent.eGameEvent_Resurgence, this);
    }
}
