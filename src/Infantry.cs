/*
 * An enemy that either stands guard or runs left toward the hero, driven by an integer state
 * machine that gains a run state on top of BaseEnemy's states. Reset, and landing on a platform
 * while falling, both go through ResetToOriginalState, which picks idle or run from m_Style.
 * During the run state each physics step ramps the speed toward m_RunningSpeed. The enemy goes
 * idle when it meets a wall or when a downward ray finds a death pit just ahead. Touching a death
 * pit kills it, and a lethal Hit reports the kill to the challenge and super-attack managers.
 */
using UnityEngine;

using RenneVan;

public class Infantry : BaseEnemy
{
    public enum Style
    {
        guard,
        runner
    }

    public enum State
    {
        /// <summary>
        /// Shares m_SM's integer state ids with BaseEnemy.State, so this value must not equal any
        /// of those.
        /// </summary>
        run = 3,
    }

    [Header("Infantry Attack")]
    [AnimatorParameter("m_Animator")]
    public string m_Run;

    [Header("Infantry")]
    public Infantry.Style m_Style = Infantry.Style.runner;

    [Range(0, 25)]
    public float m_RunningSpeed = 30;
    private float m_CurrentSpeed;
    private float m_WantedSpeed;
    /// <summary>
    /// Units per second squared: going from 0 to a speed of 30 takes one second.
    /// </summary>
    private const float RUNNING_ACC_DECC = 30f;

    private Vector2 m_CurrentVel;
    private int m_DeathPitMask;
    private float m_Timer;

    public override void Reset()
    {
        base.Reset();

        // The integer overload of Random.Range excludes its maximum, so the variation is 0 or 1.
        int variation = UnityEngine.Random.Range(0, 2);
        m_Animator.SetFloat("Variation", (float)variation);

        ResetToOriginalState();
    }

    protected override void Awake()
    {
        base.Awake();

        // Mask holding only the "DeathPit" layer, used by the ground probe in UpdateRun.
        m_DeathPitMask = 1 << UnityEngine.LayerMask.NameToLayer("DeathPit");
        m_Type = Type.Infantry;
    }

    protected override void InitStateMachine()
    {
        base.InitStateMachine();

        m_SM.AddState((int)State.run);
        // EnterRun runs on entering the run state, UpdateRun on each physics step in it, and
        // ExitRun on leaving it.
        m_SM.AddCallback((int)State.run, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, EnterRun);
        m_SM.AddCallback((int)State.run, DRAVATRO_StateMachine.StateMachine.CallbackType.FIXED_UPDATE, UpdateRun);
        m_SM.AddCallback((int)State.run, DRAVATRO_StateMachine.StateMachine.CallbackType.UNLOAD, ExitRun);
    }

    protected override void StartAttack(HeroAttackZone.AttackType i_AttackType)
    {
        base.StartAttack(i_AttackType);

        if (i_AttackType == HeroAttackZone.AttackType.Melee)
        {
            Singleton<FxManager>.Instance.ShowFX(FxManager.FxType.fxSlash, m_WeaponTransform, Vector3.zero, false, 0f, "fxSlashUp");
            MeleeAttack();
        }
    }

    public override bool Hit(HeroAttackZone.AttackType type, int comboStep, Vector3 i_HitPos)
    {
        // The base return value is ignored; a kill is judged only by the health left after the
        // base call.
        base.Hit(type, comboStep, i_HitPos);

        if (m_CurrentHealt <= 0)
        {
            Singleton<ChallengeManager>.Instance.SoldierKilled();

            // Kills made by the super attack do not add to the super meter.
            if (type != HeroAttackZone.AttackType.Super)
                Singleton<SuperAttackManager>.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.InfantryKilled);

            return true;
        }

        return false;
    }

    private void OnCollisionEnter2D(Collision2D i_Collision)
    {
        if (i_Collision.gameObject.layer == UnityEngine.LayerMask.NameToLayer("Platform"))
        {
            if (m_SM.CurrentState == (int)State.run)
            {
                bool facingSomething = false;
                foreach (ContactPoint2D cp in i_Collision.contacts)
                {
                    // An absolute dot product of 0.75 or more means the normal lies within about
                    // 41 degrees of horizontal, so a wall on either side counts, while a floor
                    // contact (dot 0) does not.
                    facingSomething = Mathf.Abs(Vector2.Dot(cp.normal, Vector2.left)) >= 0.75f;
                    if (facingSomething)
                        break;
                }

                if (facingSomething)
                {
                    m_SM.SetState((int)BaseEnemy.State.idle);
                }
            }
            else if (m_SM.CurrentState == (int)BaseEnemy.State.fall)
            {
                // Landing on a platform while falling returns the enemy to its guard or run
                // behaviour.
                ResetToOriginalState();
            }
        }
        else if ((i_Collision.gameObject.layer == UnityEngine.LayerMask.NameToLayer("DeathPit")))
        {
            // The BlinkPlayer coroutine is started by name, so it resolves at run time.
            StartCoroutine("BlinkPlayer");
            m_SM.SetState((int)BaseEnemy.State.dead);
        }
    }

    private void ResetToOriginalState()
    {
        switch (m_Style)
        {
            case Style.guard:
                m_SM.SetState((int)BaseEnemy.State.idle);
                break;
            case Style.runner:
                m_SM.SetState((int)State.run);
                break;
        }
    }

    void EnterRun()
    {
        Singleton<AudioManager>.Instance.Play(AudioBankID.Audio_Enemy, AudioID_Global.en_run, m_Transform);

        // Starting from rest with rotation frozen lets UpdateRun's ramp begin at speed 0 without
        // the body tipping over.
        m_Rigidbody.velocity = Vector2.zero;
        m_Rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;

        m_CurrentSpeed = 0;
        m_WantedSpeed = m_RunningSpeed;
    }

    void UpdateRun()
    {
        if (m_IsAttacking)
        {
            m_Rigidbody.velocity = Vector2.zero;
            return;
        }

        m_Animator.SetBool(m_Idle, false);
        m_Animator.SetBool(m_Run, true);

        // The probe starts 1 unit left of and 1 unit above the enemy, and the 3-unit ray reaches 2
        // units below its position, so it checks the ground just ahead in the running direction.
        Vector2 origin2 = (Vector2)this.transform.position + Vector2.left * 1.0f + Vector2.up * 1.0f;
        RaycastHit2D hit2d = Physics2D.Raycast(origin2, Vector2.down, 3f, m_DeathPitMask);

        if (hit2d.collider != null)
        {
            // Stopping here keeps a runner at the edge instead of letting it run into the pit.
            m_SM.SetState((int)BaseEnemy.State.idle);
            return;
        }
        CheckForRangedAttack();

        m_CurrentVel = m_Rigidbody.velocity;

        if (m_CurrentSpeed < m_WantedSpeed)
        {
            // With a fixed step of 0.02 s the speed grows by 0.6 per step; the clamp stops it at
            // exactly m_WantedSpeed instead of overshooting.
            m_CurrentSpeed += RUNNING_ACC_DECC * Time.deltaTime;
            if (m_CurrentSpeed > m_WantedSpeed)
                m_CurrentSpeed = m_WantedSpeed;
        }
        else if (m_CurrentSpeed > m_WantedSpeed)
        {
            m_CurrentSpeed -= RUNNING_ACC_DECC * Time.deltaTime;
            if (m_CurrentSpeed < m_WantedSpeed)
                m_CurrentSpeed = m_WantedSpeed;
        }

        // Only x is replaced, and it is always negative (leftward); y keeps the current velocity
        // so gravity still acts.
        m_CurrentVel.x = -m_CurrentSpeed;
        m_Rigidbody.velocity = m_CurrentVel;
    }

    void ExitRun()
    {
        // Stops the run sound that EnterRun started on this same transform.
        Singleton<AudioManager>.Instance.Stop(AudioID_Global.en_run.ToString(), m_Transform);
    }

    protected override void EnterIdle()
    {
        base.EnterIdle();

        int variation = UnityEngine.Random.Range(0, 2);
        m_Animator.SetFloat("Variation", (float)variation);

        // The idle and run flags are set as opposites so the animator leaves the run pose.
        m_Animator.SetBool(m_Idle, true);
        m_Animator.SetBool(m_Run, false);
    }

    protected override void EnterDead()
    {
        base.EnterDead();

        m_Animator.SetBool(m_Run, false);
    }

    protected override void EnterHit()
    {
        base.EnterHit();

        m_Animator.SetBool(m_Run, false);
    }
}
