using UnityEngine;

/// <summary>
/// Collider to detect enemies (and arrows) by Hero.
/// </summary>
public class HeroAttackZone : MonoBehaviour
{
	public enum AttackType
	{
		Melee,
		Ranged,
		Drop,
		Super
	}

	public delegate void Callback();

	/// <summary>
	/// These must match the project's layer indices, because the trigger switch compares against
	/// them.
	/// </summary>
	private const int m_LayerEnemyIndex = 13;
	private const int m_LayerProjectileIndex = 16;

	[SerializeField]
	private AttackType m_AttackType;

	/// <summary>
	/// The delay at which the collider must be disabled from enabling.
	/// </summary>
	[SerializeField]
	private float m_TimeShowingHitBox;

	[SerializeField]
	private float m_DelayForNextCombo = 0.5f;

	[SerializeField]
	private float m_DelayForNextAttack = 0.5f;

	[SerializeField]
	private float m_AttackSpeedBurstTime = 0.5f;

	[SerializeField]
	private bool m_BreakArrow;

	private BoxCollider2D m_Collider;
	private Callback m_Callback;
	/// <summary>
	/// Starting at MaxValue makes the elapsed time negative, so Update fires nothing until OnEnable
	/// stamps the start.
	/// </summary>
	private float m_StartingTime = float.MaxValue;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		m_Collider = GetComponent<BoxCollider2D>();
	}

	private void OnEnable()
	{
		m_StartingTime = Time.time;
		m_Collider.enabled = true;
	}

	private void Update()
	{
		// Measured once, since ending the combo below resets the start before the later checks.
		float elapsed = Time.time - m_StartingTime;

		//Disable the collider
		if (elapsed >= m_TimeShowingHitBox) {
			m_Collider.enabled = false;
		}

		//Treat end of collider conditions
		if (elapsed >= Mathf.Max(m_DelayForNextCombo, m_DelayForNextAttack)) {

			//Disable hit zone
			m_StartingTime = float.MaxValue;
			gameObject.SetActive(false);

			//Forcibly end the combo
			Singleton<Hero>.Instance.OnComboOver();
		}

		//Check for normal next attack allowance
		if (elapsed >= m_DelayForNextAttack) {
			Singleton<Hero>.Instance.OnAttackCompleted();
		}

		if (elapsed >= m_AttackSpeedBurstTime) {
			Singleton<Hero>.Instance.OnSpeedBurstCompleted();
		}
	}

	public void SetCallback( Callback callback )
	{
		m_Callback = callback;
	}

	private void OnTriggerEnter2D (Collider2D collider)
	{
		switch( collider.gameObject.layer )
		{
		case m_LayerEnemyIndex:

			//Hurt enemy
			BaseEnemy enemy = collider.GetComponent<BaseEnemy>();
			// The callback runs only when Hit reports a hit on a living enemy.
			if( enemy != null && !enemy.IsDead && enemy.Hit(m_AttackType, Singleton<Hero>.Instance.ComboStep, transform.position) && m_Callback != null )
			{
				m_Callback();
			}

			break;

		case m_LayerProjectileIndex:

			//Break arrow
			if( m_BreakArrow )
			{
				BaseProjectile projectile = collider.GetComponent<BaseProjectile>();
				// Only projectiles owned by the enemy layer break; those from other layers are
				// ignored.
				if( projectile != null && projectile.OwnerLayer == m_LayerEnemyIndex )
				{
					projectile.Hit(AttackType.Melee);
				}
			}

			break;
		}
	}
}
