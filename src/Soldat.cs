/*
 * A shielded foot soldier that accepts drop, super, ranged or third-step melee hits and blocks the
 * rest with a sound and an effect. Unlike Sergeant, it has no raised-shield state; its shield is
 * only the visual m_ShieldTransform, which Reset restores and any accepted non-ranged hit breaks.
 * PoolOnStart resets it and enters idle, and StartAttack ignores calls while an attack is already
 * running. Accepted hits report the kill to the challenge and super-attack managers before passing
 * on to BaseEnemy.Hit.
 */
using UnityEngine;

using RenneVan;

public class Soldat : BaseEnemy
{
    protected override void PoolOnStart()
    {
        base.PoolOnStart();

        Reset();
        m_SM.SetState((int)State.idle);
    }

    protected override void Awake()
    {
        base.Awake();
        m_Type = Type.Soldat;
    }

    public override void Reset()
    {
        m_ShieldTransform.gameObject.SetActive(true);
        // The integer Random.Range excludes its maximum, so the variation is 0 or 1; both are set
        // before base.Reset runs.
        m_Animator.SetFloat("Variation", (float)UnityEngine.Random.Range(0, 2));

        base.Reset();
    }

    protected override void StartAttack(HeroAttackZone.AttackType i_AttackType)
    {
        if (m_IsAttacking)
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
        // && binds tighter than ||, so only Melee hits need combo step 3 or higher. Drop, super
        // and ranged hits always pass.
        if (type == HeroAttackZone.AttackType.Drop || type == HeroAttackZone.AttackType.Super || type == HeroAttackZone.AttackType.Ranged || type == HeroAttackZone.AttackType.Melee && comboStep > (int)HeroAttack.State.punch02)
        {
            // A drop, super or ranged hit also counts here when its combo step is above punch02.
            if (comboStep > (int)HeroAttack.State.punch02)
            {
                Singleton<ChallengeManager>.Instance.ShieldedCombo3Killed();
            }


            // Shield Breaks
            if (type != HeroAttackZone.AttackType.Ranged)
            {
                m_ShieldTransform.gameObject.SetActive(false);
                Singleton<FxManager>.Instance.ShowFX(FxManager.FxType.fxShieldExplode, m_ShieldTransform.parent.transform, Vector3.zero, false, 0f, "fxShieldExplode_Big");
            }

            // Shield Block projectiles and super attack
            if (type == HeroAttackZone.AttackType.Ranged)
            {
                // A ranged hit above the shield's height is passed to base.Hit as a punch03 step;
                // unlike Sergeant, there is no shield-state condition here.
                if (i_HitPos.y > m_ShieldTransform.position.y)
                {
                    comboStep = (int)HeroAttack.State.punch03;
                }
            }

            if (type == HeroAttackZone.AttackType.Ranged)
            {
                Singleton<ChallengeManager>.Instance.ShieldedArrowKilled();
            }

            // The kill is reported before base.Hit runs, whatever base.Hit returns.
            Singleton<ChallengeManager>.Instance.SoldierKilled();
            if (type != HeroAttackZone.AttackType.Super)
                Singleton<SuperAttackManager>.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.SoldatKilled);
            return base.Hit(type, comboStep, i_HitPos);
        }
        else
        {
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
}
