/*
 * A shielded enemy that raises its shield when the hero is to its left and either touching it or
 * off the ground, and that takes damage only from super, ranged or third-step melee hits. Update
 * computes m_IsShieldActive, and StartAttack reads it to hold back attacks while shielding. The
 * collision callbacks track whether the hero is in contact. Accepted hits break the visible shield
 * unless ranged, report the kill and pass on to BaseEnemy.Hit; other hits play a block sound and
 * effect and return false.
 */
using UnityEngine;

using RenneVan;

public class Sergeant : BaseEnemy
{
    [Header("Sergeant")]
    public Collider2D m_Shield;

    [AnimatorParameter("m_Animator")]
    public string m_ShieldUp;

    [AnimatorParameter("m_Animator")]
    public string m_Impact;

    private bool m_IsHeroOnShield;
    bool m_IsShieldActive;

    protected override void PoolOnStart()
    {
        base.PoolOnStart();

        // Resetting and entering idle here makes a pooled instance start again with both shield
        // objects enabled.
        Reset();
        m_SM.SetState((int)State.idle);
    }

    public override void Reset()
    {
        base.Reset();
        // The shield has two parts: m_ShieldTransform is the visual piece broken by hits, and
        // m_Shield is the collider toggled by Update; both are turned back on.
        m_ShieldTransform.gameObject.SetActive(true);
        m_Shield.gameObject.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();
        m_Type = Type.Sergeant;
    }

    protected override void Update()
    {
        base.Update();

        // The shield state is only recomputed while the hero's x is smaller than the sergeant's;
        // otherwise it keeps its last value.
        if (m_Shield != null && !m_IsAttacking && Singleton<Hero>.Instance._transform.position.x < m_Transform.position.x)
        {
            // For example, a living hero in mid-jump raises the shield even without touching it,
            // while a grounded hero raises it only while in contact.
            m_IsShieldActive = (m_IsHeroOnShield || !Singleton<Hero>.Instance.IsGround) && !Singleton<Hero>.Instance.IsDead;

            if (m_IsDead)
                m_IsShieldActive = false;

            // Shield-up and idle are driven as opposites, so exactly one of the two animator bools
            // is true.
            m_Animator.SetBool(m_ShieldUp, m_IsShieldActive);
            m_Animator.SetBool(m_Idle, !m_IsShieldActive);

            m_Shield.gameObject.SetActive(m_IsShieldActive);
        }
    }

    private void OnCollisionEnter2D(Collision2D i_Collision)
    {
        if (i_Collision.collider.tag == "Player")
        {
            m_Animator.SetTrigger(m_Impact);
            // Set by a Player-tagged collider on entry and cleared on exit; Update reads the flag.
            m_IsHeroOnShield = true;
        }
    }
    private void OnCollisionExit2D(Collision2D i_Collision)
    {
        if (i_Collision.collider.tag == "Player")
        {
            m_IsHeroOnShield = false;
        }
    }

    protected override void StartAttack(HeroAttackZone.AttackType i_AttackType)
    {
        // No new attack starts while the shield is up or while an attack is already running.
        if (m_IsShieldActive || m_IsAttacking)
            return;
        
        base.StartAttack(i_AttackType);

        if (i_AttackType == HeroAttackZone.AttackType.Melee)
        {
            Singleton<FxManager>.Instance.ShowFX(FxManager.FxType.fxEnemySpear, m_WeaponTransform, Vector3.zero, false, 0f, string.Empty);
            MeleeAttack();
        }
    }

    public override bool Hit(HeroAttackZone.AttackType type, int comboStep, Vector3 i_HitPos)
    {
        // && binds tighter than ||, so the combo-step test applies only to Melee hits. Only
        // super, ranged and third-step melee hits get through. Everything else is blocked.
        if (type == HeroAttackZone.AttackType.Super || type == HeroAttackZone.AttackType.Ranged || type == HeroAttackZone.AttackType.Melee && comboStep > (int)HeroAttack.State.punch02)
        {
            // This counts for any accepted hit type with a combo step above 2, not only Melee.
            if (comboStep > (int)HeroAttack.State.punch02)
            {
                Singleton<ChallengeManager>.Instance.ShieldedCombo3Killed();
            }

            // Shield Breaks
            if (type != HeroAttackZone.AttackType.Ranged)
            {
                m_ShieldTransform.gameObject.SetActive(false);
                // The effect is attached to the shield's parent because the shield object has just
                // been disabled.
                Singleton<FxManager>.Instance.ShowFX(FxManager.FxType.fxShieldExplode, m_ShieldTransform.parent.transform, Vector3.zero, false, 0f, "fxShieldExplode_Small");
            }

            // Shield Block projectiles and super attack
            if (type == HeroAttackZone.AttackType.Ranged && !m_IsShieldActive)
            {
                    if (i_HitPos.y > m_ShieldTransform.position.y)
                    {
                        // A ranged hit above the shield's height while the shield is down is
                        // passed to base.Hit as a punch03 step instead of its own step.
                        comboStep = (int)HeroAttack.State.punch03;
                    }
            }

            if (type == HeroAttackZone.AttackType.Ranged)
            {
                Singleton<ChallengeManager>.Instance.ShieldedArrowKilled();
            }


            // The kill is reported and the meter raised before base.Hit runs, whatever base.Hit
            // returns.
            Singleton<ChallengeManager>.Instance.SoldierKilled();
            if (type != HeroAttackZone.AttackType.Super)
                Singleton<SuperAttackManager>.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.SergeantKilled);
            return base.Hit(type, comboStep, i_HitPos);
        }
        else
        {
            // Blocked hits show feedback and report false, so the caller sees no hit.
            Singleton<AudioManager>.Instance.Play(AudioID_Global.ba_shield_nme, null);
            Singleton<FxManager>.Instance.ShowFX(FxManager.FxType.fxEnemyBlock, m_ShieldTransform, Vector3.zero, false, 0f, "fxEnemyBlock");
            return false;
        }
    }

    protected override void EnterIdle()
    {
        base.EnterIdle();
        m_Animator.SetBool(m_Idle, true);
    }

    protected override void EnterDead()
    {
        base.EnterDead();
        // Disabling the collider on death lets nothing collide with the shield afterwards.
        m_Shield.gameObject.SetActive(false);
    }
}
