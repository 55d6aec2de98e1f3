/*
 * Drives a pooled 2D projectile from its flight to its return to the pool. OnTriggerEnter2D passes
 * each contact to HandleCollision, which picks a reaction by the other collider's layer. Ground
 * and hero contacts end the projectile. Enemy contacts hit the enemy and spend durability. A
 * hero-owned projectile knocks out any enemy arrow it touches. Every ending goes through
 * DestroyProjectile, whose m_Destroyed flag limits unregistering and pooling to once per flight
 * until PoolOnStart clears it. Update freezes and restores the Rigidbody2D velocity as
 * GameplayManager's pause flag changes.
 */
using UnityEngine;
using System;

public class BaseProjectile : MonoBehaviour
{
    /// <summary>
    /// Unity layer indices, compared with the other collider's layer in HandleCollision and with
    /// OwnerLayer.
    /// </summary>
    protected const int m_LayerGroundIndex  = 10;
    protected const int m_LayerHeroIndex  = 11;
    protected const int m_LayerEnemyIndex = 13;
    protected const int m_LayerProjectileIndex = 16;

    public enum Owner
    {
        hero,
        enemy
    }

	[Range(0, 100)]
	public int m_HeroDamage = 10;

    protected bool          m_Destroyed = false;
    public bool             IsDestroyed { get { return m_Destroyed; } }

    /// <summary>
    /// Live enemies hit during the current flight, passed to ChallengeManager.ArrowKill on each
    /// hit.
    /// </summary>
    protected int           m_KillCount = 0;
    public bool             m_ShotInAir = false;

    protected int m_Durability = 1;
    /// <summary>
    /// Hits on live enemies left before the projectile ends; virtual so that FireArrow can pin it.
    /// </summary>
    public virtual int      Durability
    {
        get
        {
            return m_Durability;
        }
        set
        {
            m_Durability = value;
        }
    }

    /// <summary>
    /// Layer of the shooter; contacts on this same layer are ignored, and IsEnemyArrow and the
    /// projectile-versus-projectile case test it.
    /// </summary>
    protected int m_OwnerLayer = 0;
    public int OwnerLayer
    { 
        get
        {
            return m_OwnerLayer;
        }
        set
        {
            m_OwnerLayer = value;
        }
    }
    public bool             IsEnemyArrow() { return m_OwnerLayer == m_LayerEnemyIndex; }

    // Pause
    Rigidbody2D             _rigidbody;
	/// <summary>
	/// Set while paused, so the velocity is stored once and restored once; mArrowVelocity keeps the
	/// velocity from the moment the pause began.
	/// </summary>
	bool                    m_Paused = false;
    Vector3                 mArrowVelocity;
    // -----

    public bool IsVisible()
    {
        // Viewport x and y run from 0 to 1 across Camera.main's view, edges included, so only a
        // position inside that rectangle counts; z is not tested.
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(transform.position);
        if (screenPoint.x >= 0 && screenPoint.x <= 1 && screenPoint.y >= 0 && screenPoint.y <= 1)
        {
            return true;
        }

        return false;
    }


    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
		// The m_Paused check makes each branch run once per pause change; without it, the second
		// paused frame would overwrite the stored velocity with zero.
		if (GameplayManager.Instance.IsPause && m_Paused == false)
		{
			m_Paused = true;

			mArrowVelocity = _rigidbody.velocity;
			_rigidbody.velocity = Vector3.zero;
		}
		else if (GameplayManager.Instance.IsPause == false && m_Paused == true)
		{
			m_Paused = false;

			_rigidbody.velocity = mArrowVelocity;
		}

    }

    /// <summary>
    /// A reused instance would ignore DestroyProjectile unless this flag is cleared, and would go
    /// on counting the enemies of its earlier flight.
    /// </summary>
    void PoolOnStart()
    {
        m_Destroyed = false;
        m_KillCount = 0;
    }

    /// <summary>
    /// Leaving every camera's view returns the projectile to the pool.
    /// </summary>
    public virtual void OnBecameInvisible()
    {
        DestroyProjectile();
    }

    protected virtual void HandleCollision(Collider2D collider)
    {
        // Ignore friend collision
        if (OwnerLayer == collider.gameObject.layer)
            return;

        switch (collider.gameObject.layer)
        {
            case  m_LayerGroundIndex:
                {
                    DestroyProjectile();
                }
                break;

            case m_LayerEnemyIndex:
                {
                    // Collision w/ enemy
                    BaseEnemy enemy = collider.GetComponent<BaseEnemy>();

                    // Only live enemies count; a collider without BaseEnemy, or one on a dead
                    // enemy, falls through to the shield check.
                    if( enemy != null && enemy.IsDead == false)
                    {
                        m_KillCount++;
                        Singleton<ChallengeManager>.Instance.ArrowKill(m_KillCount, m_ShotInAir);

                        //  - Get hit
                        enemy.Hit(HeroAttackZone.AttackType.Ranged, 1, this.transform.position);

                        // Example: spawned with durability 3, the projectile passes through two
                        // enemies and is pooled on the third; FireArrow's fixed 1000 is never used
                        // up in practice.
                        --Durability;

                        if (Durability <= 0)
                        {
                            DestroyProjectile();
                        }
                    }
                    else
                    {
                        // Arrow touch sholder
                        if (collider.tag == "Shield") 
                        {
                            Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.ba_shield_nme);                            
                            Singleton<FxManager>.Instance.ShowFX(FxManager.FxType.fxEnemyBlock, collider.transform, Vector3.zero, false, 0, "fxEnemyBlock");
							DestroyProjectile();
                        }
                    }
                }
                break;
            case m_LayerProjectileIndex:
                {
                    // Only hero-owned projectiles react here, and only to an Arrow owned by the
                    // enemy layer; the other arrow ends through its Hit while this one keeps
                    // flying.
                    if (OwnerLayer == m_LayerHeroIndex)
                    {
                        Arrow arrow = collider.GetComponent<Arrow>();

                        if( arrow != null && arrow.OwnerLayer == m_LayerEnemyIndex )
                        {
                            Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.ba_arrow_deflect);
                            Singleton<ChallengeManager>.Instance.ArrowBreaked();
                            arrow.Hit(HeroAttackZone.AttackType.Ranged);
                        }
                    }
                }
                break;

            case m_LayerHeroIndex:
                {
                    // The m_Destroyed guard stops a second pooling if another contact follows in
                    // the same flight.
                    DestroyProjectile();

                    Singleton<Hero>.Instance.AddArrowHurt();

					Singleton<Hero>.Instance.PlayerHit(HeroAttackZone.AttackType.Ranged, m_HeroDamage);
                }
                break;
        }
    }

    /// <summary>
    /// Awards the DestroyAnArrow score, plays the destroy effect under the hero's parent transform,
    /// attaches the score popup to that effect, then pools the projectile.
    /// </summary>
    public virtual void Hit(HeroAttackZone.AttackType type)
    {
		//  - Get score
		int score = Singleton<ScoreManager>.Instance.TriggerScoreEvent(ScoreManager.ScoreEvent.DestroyAnArrow, ScoreManager.ScoreEventMultiplier.Default);

		//  - Show FX
		GameObject fxGo = Singleton<FxManager>.Instance.ShowFX( FxManager.FxType.fxEnemyArrow_Destroyed, 
		                               						    Singleton<Hero>.Instance._transform.parent.transform, 
		                               						    transform.position,
		                               						    true, 0, string.Empty );
		//  - Spawn FxScore
		Singleton<ScoreManager>.Instance.SpawnFxScore( fxGo, score );
        
        DestroyProjectile();
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        HandleCollision(collider);
    }

    /// <summary>
    /// The first call unregisters the projectile and pools its GameObject; later calls do nothing
    /// until PoolOnStart clears the flag. The IsDestroyed checks skip a manager that has already
    /// been destroyed.
    /// </summary>
    protected virtual void DestroyProjectile()
    {
        if (m_Destroyed == false)
        {
            // From Poolable
            m_Destroyed = true;

            if (Singleton<ProjectileManager>.IsDestroyed() == false)
            {
                Singleton<ProjectileManager>.Instance.RemoveProjectile(this);
            }

            if (Singleton<PoolManager>.IsDestroyed() == false)
            {
                Singleton<PoolManager>.Instance.PoolObject(gameObject);
            }
        }
    }
}
