/*
 * A stationary archer that lobs arrows timed against the hero's position. A Ranged StartAttack
 * calls PrepareAttack, which shows a fake arrow, picks a random foot or head aim, raycasts to find
 * where the arrow would land, and schedules ReleaseArrow with Invoke. ReleaseArrow fires the throw
 * animation, and 0.25 s later LaunchArrow hides the fake arrow and spawns a real one along
 * m_ThrowDir. Both delayed steps stop if the enemy has died in between. Reset restores the
 * animator's saved local pose and arc values and hides the fake arrow.
 */
using UnityEngine;

using RenneVan;
using DaltaZo;

public class Tower : BaseEnemy
{
    [Header("Tower")]
    [AnimatorParameter("m_Animator")]
    public string m_PrepareArrowTrigger;
    [AnimatorParameter("m_Animator")]
    public string m_ThrowArrowTrigger;

    public GameObject m_FakeArrow;

    private Vector3 m_OriginalLocalPos;
    private Quaternion m_OriginalLocalRot;
    private Vector2 m_ThrowDir;

    [Range(0, 100)]
    public float m_FootTargetWeight = 50f;
    [Range(0, 100)]
    public float m_HeadTargetWeight = 50f;

    protected override void Awake()
    {
        base.Awake();
        // Saved once here so Reset can put the animator transform back when the instance is
        // reused.
        m_OriginalLocalPos = m_Animator.transform.localPosition;
        m_OriginalLocalRot = m_Animator.transform.localRotation;
    }

    protected override void Start()
    {
        base.Start();

        m_Animator.SetBool("Bow", true);
    }

    protected override void PoolOnStart()
    {
        base.PoolOnStart();

        Reset();
        m_SM.SetState((int)State.idle);
    }

    protected override void PoolOnDestroy()
    {
        base.PoolOnDestroy();
        if (m_Type == BaseEnemy.Type.Elephant)
            Singleton<AudioManager>.Instance.Stop(AudioID_Global.en_elephant.ToString(), m_Transform);
    }

    private void OnBecameVisible()
    {
        // The elephant sound is played only while no result popup window exists.
        if (m_Type == BaseEnemy.Type.Elephant && Singleton<WindowsManager>.Instance.GetWindow(WindowID.ID.ResultPopup) == null)
        {
            Singleton<AudioManager>.Instance.Play(AudioID_Global.en_elephant, null);
        }
    }

    private void OnBecameInvisible()
    {
        if (m_Type == BaseEnemy.Type.Elephant && Singleton<AudioManager>.Instance.IsPlaying(AudioID_Global.en_elephant))
        {
            Singleton<AudioManager>.Instance.Stop(AudioID_Global.en_elephant);
        }
    }

    public override void Reset()
    {
        m_Animator.SetFloat("Arc_Intensity", 0f);
        m_Animator.SetFloat("Arc_Height", 0f);
        m_Animator.transform.localPosition = m_OriginalLocalPos;
        m_Animator.transform.localRotation = m_OriginalLocalRot;

        m_FakeArrow.SetActive(false);
        base.Reset();
    }

    protected override void StartAttack(HeroAttackZone.AttackType i_AttackType)
    {
        base.StartAttack(i_AttackType);

        if (i_AttackType == HeroAttackZone.AttackType.Ranged)
        {
            PrepareAttack();
        }
    }

    public override bool Hit(HeroAttackZone.AttackType type, int comboStep, Vector3 i_HitPos)
    {
        Singleton<ChallengeManager>.Instance.KillRider();

        // Kills are reported on every Hit call, without checking the health that remains.
        if (type != HeroAttackZone.AttackType.Super)
            Singleton<SuperAttackManager>.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.TowerArcherKilled);
        Singleton<ChallengeManager>.Instance.SoldierKilled();
        Singleton<ChallengeManager>.Instance.ArcherKilled();
        return base.Hit(type, comboStep, i_HitPos);
    }

    void PrepareAttack()
    {
        m_FakeArrow.SetActive(true);

        m_IsAttacking = true;

        m_Animator.SetFloat("Arc_Intensity", 1f);
        m_Animator.SetFloat("Arc_Height", -0.5f);

        m_Animator.SetTrigger(m_PrepareArrowTrigger);

        Vector2 origin = (Vector2)m_Animator.transform.position + Vector2.up * 1.5f;

        // The direction is (-1, -1 + offset) normalized; an offset of 0.2 gives (-1, -0.8), about
        // (-0.78, -0.62), and 0.6 gives a flatter shot.
        m_ThrowDir = Vector2.down + Vector2.left + Vector2.up * GetArrowYOffsetFromWeight();
        m_ThrowDir.Normalize();

        Vector2 endPos;

        RaycastHit2D hit2d = Physics2D.Raycast(origin, m_ThrowDir, 50.0f, 1 << UnityEngine.LayerMask.NameToLayer("Platform"));

        if (hit2d.collider != null)
        {
            endPos = hit2d.point;
        }
        else
        {
            // If no platform lies within 50 units, the landing point falls back to 5 units left of
            // the tower.
            endPos = m_Transform.position + Vector3.left * 5;
        }

        Vector2 dir = endPos - origin;
        float distance = dir.magnitude;
        float estimatedLandingTime = distance / GameplayManager.Instance.m_TowerArrowSpeed;
        float landingDelta = endPos.x - Singleton<Hero>.Instance._transform.position.x;
        float timeUntilLandingInHeroPosition = landingDelta / GameplayManager.Instance.m_TowerArrowSpeed;
        // With an arrow speed of 10 and a 20-unit flight, the flight time is 2 s; a landing point
        // 30 units right of the hero gives 3 s, so the release waits 1 s. A negative result
        // becomes 0, and the wait is capped at 10 s.
        float attackDelay = Mathf.Clamp(timeUntilLandingInHeroPosition - estimatedLandingTime, 0f, 10f);

        Invoke("ReleaseArrow", attackDelay);
    }

    void ReleaseArrow()
    {
        if (m_IsDead)
            return;

        m_Animator.SetTrigger(m_ThrowArrowTrigger);

        // A fixed 0.25 s separates the throw animation trigger from the arrow's spawn.
        Invoke("LaunchArrow", 0.25f);
    }

    void LaunchArrow()
    {
        if (m_IsDead)
            return;

        m_Animator.SetFloat("Arc_Height", -0.5f);

        Singleton<AudioManager>.Instance.Play(AudioBankID.Audio_Enemy, AudioID_Global.en_shoot, m_Transform);
        Vector3 opos = m_Animator.transform.position;
        opos.y += 2f;
        opos.z = -3f;

        m_FakeArrow.SetActive(false);
        ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.Arrow, 13, opos, m_ThrowDir, GameplayManager.Instance.m_TowerArrowSpeed, false, 1);

        // Decremented once for each arrow actually launched; dead towers return early and do not
        // decrement.
        m_ProjectileCount--;
    }

    public float GetArrowYOffsetFromWeight()
    {
        // Weighted pick: with weights 50 and 50, a roll of 30 aims at the feet (0.2), and a roll
        // of 70 becomes 20 after subtraction and aims at the head (0.6). Because the roll never
        // exceeds the total, 0 is returned only when both weights are 0.
        float totalWeight = m_FootTargetWeight + m_HeadTargetWeight;
        float val = UnityEngine.Random.Range(0f, totalWeight);

        if (m_FootTargetWeight > 0 && val <= m_FootTargetWeight)
        {
            return .2f;
        }

        val -= m_FootTargetWeight;

        if (m_HeadTargetWeight > 0 && val <= m_HeadTargetWeight)
        {
            return .6f;
        }

        return 0f;
    }


    protected override void EnterIdle()
    {
        // base.EnterIdle is not called; the idle flag is set directly, and the body is stopped and
        // fully frozen.
        m_Animator.SetBool(m_Idle, true);

        m_Rigidbody.velocity = Vector2.zero;
        m_Rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
    }
}
