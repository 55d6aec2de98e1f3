/*
 * Runs the shared behaviour of a pooled 2D enemy. While enabled it is registered with
 * EnemyManager, and each frame it drives a state machine with idle, hit and dead states unless
 * gameplay is paused. Once it falls more than 25 units behind the main camera it returns itself to
 * the pool. Start calls PoolOnStart to restore colliders, triggers, health and rigidbody. Hit is
 * where hero attacks arrive: it shows blood fx, awards score, removes health and picks a death
 * animation before switching to dead or hit. Melee damage reaches the hero from the MeleeAttackHit
 * animation event, either directly or through the attack/damage trigger pair; subclasses supply
 * StartAttack.
 */
using UnityEngine;
using System.Xml.Serialization;
using RenneVan;

public class BaseEnemy : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////////////
	//Enumerations.
	//////////////////////////////////////////////////////////////////////////////
	public enum Type : int
	{
		/// <summary>
		/// Passed to ScoreManager.EnemyKilled and used as the key of EnemyManager's per-type death
		/// animation bags.
		/// </summary>
		Infantry = 0,
		Tower,
		Elephant,
		Sergeant,
		Soldat
	};

	public enum AttackType : int
	{
		sword = 0,
		bow
	};
    
	//////////////////////////////////////////////////////////////////////////////
	// Private & Protected Fields.
	//////////////////////////////////////////////////////////////////////////////
	[Header("Blood Fx")]
	[SerializeField] private Vector3 m_BloodOffset = new Vector3(0f, 2f, 0f);
	/// <summary>
	/// Bounds of the random X and Y jitter added to m_BloodOffset for every hit except arrows; with
	/// the defaults, blood lands within ±0.1 in x and ±0.2 in y of (0, 2, 0) relative to the enemy.
	/// </summary>
	[SerializeField] private float m_BloodMinPosX = -0.1f;
	[SerializeField] private float m_BloodMaxPosX = 0.1f;
	[SerializeField] private float m_BloodMinPosY = -0.2f;
	[SerializeField] private float m_BloodMaxPosY = 0.2f;

	/// <summary>
	/// Hits left. PoolOnStart resets it to m_Healt, and Hit lowers it by one per hit, so m_Healt is
	/// the number of ordinary hits needed to kill.
	/// </summary>
	protected int m_CurrentHealt;
	/// <summary>
	/// Set by MeleeAttack and cleared by ResetAttack one second later. While it is true,
	/// CheckForRangedAttack does nothing and MeleeAttack cannot restart.
	/// </summary>
	protected bool m_IsAttacking;
	/// <summary>
	/// Created in Awake and ticked from Update, FixedUpdate and LateUpdate; the state ids are the
	/// int values of State.
	/// </summary>
	protected DRAVATRO_StateMachine.StateMachine m_SM;
	/// <summary>
	/// Set both in Hit and in EnterDead. It blocks OnTriggerEnter2D and the direct damage in
	/// MeleeAttackHit.
	/// </summary>
	protected bool m_IsDead;
	/// <summary>
	/// Set by Hit and EnterHit, and cleared by ExitHit and PoolOnStart. A killing hit leaves it
	/// true, and while it is true the enemy ignores player contact.
	/// </summary>
	protected bool m_IsHit;
	/// <summary>
	/// Cached in Awake; IsVisible, IsObjectInGameplay, Rollback and the audio calls depend on it.
	/// </summary>
	protected Transform m_Transform;

	//////////////////////////////////////////////////////////////////////////////
	// Public Fields.
	//////////////////////////////////////////////////////////////////////////////
	[Header("Enemy Stats")]
	[Range(0, 100)] public int m_DamageDealt = 1;							//Player's damage on enemy killed.
	/// <summary>
	/// Starting health copied into m_CurrentHealt by PoolOnStart.
	/// </summary>
	[Range(0, 100)] public int m_Healt = 1;
	[Header("Base Enemy")]
	public bool m_IsComingFromSpawner;										//Enemy spawned with a spawner.
	
	public Animator m_Animator;												//Reference on the enemy's Animator.
	public Collider2D[] m_Colliders;										//Enemy's colliders array.
	public Rigidbody2D m_Rigidbody;											//Enemy's rigidbody.
	public Transform m_WeaponTransform;										//Enemy's weapon transform.
	public Transform m_ShieldTransform;										//Enemy's shield transform.
	[Range(0, 100)] public float m_BowAttackDistance = 15f;					//Distance between enemy & player for starting attack.
	/// <summary>
	/// PoolOnStart resets it to 1, and CheckForRangedAttack starts a ranged attack only while it is
	/// above zero.
	/// </summary>
	protected int m_ProjectileCount = 1;
	
	[Header("Trigger")]
	public Collider2D m_AttackTrigger;
	/// <summary>
	/// After PoolOnStart the attack trigger is on and the damage trigger is off. MeleeAttackHit
	/// swaps them, so the next Player contact deals damage instead of starting another attack.
	/// </summary>
	public Collider2D m_DamageTrigger;

	//////////////////////////////////////////////////////////////////////////////
	// Animator Parameters.
	//////////////////////////////////////////////////////////////////////////////
	[Header("Base Enemy Animations")]
	[AnimatorParameter("m_Animator")] public string m_Idle;
	/// <summary>
	/// Both parameters are cleared in EnterHit and EnterDead so neither idle nor a queued swing
	/// survives a hit or a death.
	/// </summary>
	[AnimatorParameter("m_Animator")] public string m_MeleeAttackTrigger;
	
	[Header("Enemy NoGore Death")]
	[AnimatorParameter("m_Animator")] public string m_DeathNoGore;
	/// <summary>
	/// Number of variations for this death category. GetRandomAnimID draws an index from 0 to
	/// count-1, and Hit writes it into the m_Death_Variation float; the other *_AnimCount fields
	/// work the same way.
	/// </summary>
	public int m_DeathNoGore_AnimCount;
	
	[Header("Enemy Minor Death")]
	[AnimatorParameter("m_Animator")] public string m_DeathMinor;
	public int m_DeathMinor_AnimCount;
	
	[Header("Enemy Major Death")]
	[AnimatorParameter("m_Animator")] public string m_DeathMajor;
	public int m_DeathMajor_AnimCount;
	
	[Header("Enemy Special Death")]
	[AnimatorParameter("m_Animator")] public string m_DeathSpecial;
	public int m_DeathSpecial_AnimCount;
	
	[Header("Enemy Basic Death Infos")]
	[AnimatorParameter("m_Animator")] public string m_Death_Variation;
	
	//////////////////////////////////////////////////////////////////////////////
	// Base Enemy Members.
	//////////////////////////////////////////////////////////////////////////////
	public Type m_Type;																//Enemy type.
	
	//Animator part.
	private const string FxBlood_UpSlash = "fxBlood_UpSlash";
	/// <summary>
	/// HandleBloodAnimation maps attack type and combo step onto these names and passes the chosen
	/// one to FxManager.ShowFX.
	/// </summary>
	private const string FxBlood_DownSlash = "fxBlood_DownSlash";
	private const string FxBlood_MidSlash = "fxBlood_MidSlash";
	private const string FxBlood_DiveSlash = "fxBlood_DiveSlash";
	private const string FxBlood_Arrow = "fxBlood_Arrow";
	private const string FxBlood_Special = "fxBlood_Special";
	
	//States.
	public enum State : int
	{
		idle = 0,
		hit,
		dead,
		count, fall
	};

	private const float m_EnemyMissedDistance = 3.0f;
	
	public enum DeathType : int
	{
		/// <summary>
		/// Selects which EnemyManager dictionary GetRandomAnimID draws the variation from.
		/// </summary>
		NoGore = 0,
		Minor,
		Major,
		Special,
	};
	
	[Header("Shadow")]
	public UnityEngine.Transform mShadow;
	/// <summary>
	/// Latch that lets player contact start only one melee attack; only PoolOnStart clears it.
	/// </summary>
	private bool m_AttackTriggered = false;

	[System.Serializable]
	public class EnemyAccuracy
	{
		[Range(0, 100)] public  int 			m_Weight;
		public Vector3 							m_Offset;
	}
	
	public int CurrentState
	{
		// Compare against (int)State values; subclasses may add more states.
		get {return m_SM.CurrentState;}
	}
	
	public bool IsDead
	{
		get{return m_IsDead;}
	}

	public bool IsHit
	{
		get{return m_IsHit;}
	}

	protected virtual void PoolOnDestroy()
	{

	}

	/// <summary>
	/// Called from Start. Puts the enemy back in spawn condition: body colliders are solid again,
	/// the attack trigger is armed, the damage trigger is off, flags are cleared and health is
	/// full.
	/// </summary>
	protected virtual void PoolOnStart()
	{
		m_AttackTriggered = false;
		m_Animator.gameObject.SetActive(true);
		
		//Re-enabling shadows.
		if(mShadow != null)
			mShadow.gameObject.SetActive(true);
		
		foreach(Collider2D l_Col in m_Colliders)
		{
			l_Col.enabled = true;
			// EnterDead disables these, so both enabled and isTrigger are restored here.
			l_Col.isTrigger = false;
		}
		
		if(m_AttackTrigger != null)
		{
			m_AttackTrigger.enabled = true;
			m_AttackTrigger.isTrigger = true;
		}
		
		if(m_DamageTrigger != null)
		{
			// Stays off until the MeleeAttackHit animation event arms it.
			m_DamageTrigger.enabled = false;
			m_DamageTrigger.isTrigger = true;	
		}
		
		m_IsDead = false;
		m_IsHit = false;
		m_IsAttacking = false;
		m_CurrentHealt = m_Healt;
		m_ProjectileCount = 1;
        // Undoes the kinematic switch from EnterDead and clears any leftover knockback velocity.
        m_Rigidbody.isKinematic = false;
        m_Rigidbody.velocity = Vector2.zero;
	}
	
	public virtual void Reset()
	{
	}

	//////////////////////////////////////////////////////////////////////////////
	// MonoBehaviour.
	//////////////////////////////////////////////////////////////////////////////
	void OnEnable()
	{
		// The IsDestroyed check keeps this from reaching the singleton after it has been
		// destroyed.
		if(!EnemyManager.IsDestroyed())
			EnemyManager.Instance.AddEnemy(this);
	}
	
	void OnDisable()
	{
		// EnterDead already removes the enemy. List.Remove returns false for a missing item, so
		// removing it twice does no harm.
		if(!EnemyManager.IsDestroyed())
			EnemyManager.Instance.RemoveEnemy(this);
	}

	protected virtual void Awake() 
	{
		m_Transform = gameObject.GetComponent<Transform>();
		// The state machine is built here, before Start, so InitStateMachine overrides can
		// register extra states first. Overrides should call the base to keep idle, hit and dead.
		m_SM = new DRAVATRO_StateMachine.StateMachine();
		
		InitStateMachine();
	}

	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	protected virtual void Start() 
	{
        PoolOnStart();
	}

	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	protected virtual void Update() 
	{
		// Pools the enemy as soon as it is behind the camera. The return skips the state machine
		// tick for that frame.
		if(!IsObjectInGameplay() && !PoolManager.IsDestroyed())
		{
			PoolManager.Instance.PoolObject(this.gameObject);
			return;
		}
		
		// Pause freezes every state machine callback; Unity still calls these methods.
		if(!GameplayManager.Instance.IsPause)
		{
			m_SM.OnUpdate();
		}
	}

	protected virtual void FixedUpdate() 
	{
		if(!GameplayManager.Instance.IsPause)
		{
			m_SM.OnFixedUpdate();
		}
	}

	protected virtual void LateUpdate() 
	{
		if(!GameplayManager.Instance.IsPause)
		{
			m_SM.OnLateUpdate();
		}
	}

	//////////////////////////////////////////////////////////////////////////////
	// StateMachine.
	//////////////////////////////////////////////////////////////////////////////
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	protected virtual void InitStateMachine()
	{
		//State: Idle.
		m_SM.AddState((int)State.idle);
		// Idle has a load and a per-frame update callback.
		m_SM.AddCallback((int)State.idle, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, EnterIdle);
		m_SM.AddCallback((int)State.idle, DRAVATRO_StateMachine.StateMachine.CallbackType.UPDATE, UpdateIdle);
		
		//State: Hit.
		m_SM.AddState((int)State.hit);
		m_SM.AddCallback((int)State.hit, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, EnterHit);
		// The hit state's unload callback is what clears m_IsHit when the state machine leaves
		// hit.
		m_SM.AddCallback((int)State.hit, DRAVATRO_StateMachine.StateMachine.CallbackType.UNLOAD, ExitHit);

		//State: Dead.
		m_SM.AddState((int)State.dead);
		// Dead has only a load callback, so nothing runs per frame once the enemy is dead.
		m_SM.AddCallback((int)State.dead, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, EnterDead);
	}
	//////////////////////////////////////////////////////////////////////////////
	// Idle.
	//////////////////////////////////////////////////////////////////////////////
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	protected virtual void EnterIdle()
	{
		//Reset velocity.
		m_Rigidbody.velocity = Vector2.zero;
		// Freezing X position and rotation keeps the enemy in place horizontally while gravity can
		// still move it vertically.
		m_Rigidbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
	}

	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	protected virtual void UpdateIdle()
	{
		// Runs every idle frame, so a ranged attack starts as soon as the hero comes within range.
		CheckForRangedAttack();
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// Hit.
	//////////////////////////////////////////////////////////////////////////////
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	protected virtual void EnterHit()
	{
		m_IsHit = true;
		
		//Reset velocity.
		m_Rigidbody.velocity = Vector2.zero;
		// Only rotation stays frozen, so the impulse that follows can knock the enemy up and to
		// the right, unlike the X freeze in idle.
		m_Rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
		
		//HIT MOVEMENT FORWARD WHEN HIT
		m_Rigidbody.AddForce((Vector2.right + Vector2.up) * 10, ForceMode2D.Impulse);
		
		//Setting animator;
		m_Animator.SetBool(m_Idle, false);
		// Clearing the melee trigger stops a swing that was queued before the hit from playing
		// afterwards.
		m_Animator.ResetTrigger(m_MeleeAttackTrigger);
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	protected virtual void ExitHit()
	{
		m_IsHit = false;
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// Dead.
	//////////////////////////////////////////////////////////////////////////////
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	protected virtual void EnterDead()
	{
		//Disabling shadows.
		if(mShadow != null)
			mShadow.gameObject.SetActive(false);
		// The death sound is played at the enemy's transform.
		AudioManager.Instance.Play(AudioBankID.Audio_Enemy, AudioID_Global.en_death, m_Transform);
		
		//Setting animator;
		m_Animator.SetBool(m_Idle, false);
		m_Animator.ResetTrigger(m_MeleeAttackTrigger);
		
		//Setting state.
		m_IsDead = true;
		// Going kinematic and disabling the body colliders stops physics and further contact.
		// Removing the enemy from the manager list keeps DestroyAllInvisibleEnemies from touching
		// the corpse.
		m_Rigidbody.isKinematic = true;

		//Unable Collider(s).
		foreach(Collider2D l_Col in m_Colliders)
		{
			l_Col.enabled = false;
		}
		
		EnemyManager.Instance.RemoveEnemy(this);
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	public bool IsVisible()
	{
		// A viewport position from 0 to 1 is on screen; the 0.1 margin widens this, so a viewport
		// x of -0.05 counts as visible but -0.15 does not.
		float l_Offset = 0.1f;
		Vector3 l_ViewportPos= Camera.main.WorldToViewportPoint(m_Transform.position);
		
		if (l_ViewportPos.x >= -l_Offset && l_ViewportPos.x <= 1 + l_Offset && 
		    l_ViewportPos.y >= -l_Offset && l_ViewportPos.y <= 1+ l_Offset)
		{
			return true;
		}
		
		return false;
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////	
	public bool IsObjectInGameplay()
	{
		// True while the enemy is no more than 25 world units left of the camera. With the camera
		// at x=100, an enemy at x=74 returns false and is pooled on its next Update.
		return m_Transform.position.x >= Camera.main.transform.position.x - 25f;
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	public void Rollback(float mAmount)
	{
		// Shifts the enemy left by mAmount world units; a negative amount moves it right.
		Vector3 l_Pos = m_Transform.position;
		l_Pos.x-=mAmount;
		m_Transform.position = l_Pos;
	}

	/// <summary>
	/// Picks the blood animation name. A melee hit uses the combo step (punch01 up, punch02 down,
	/// punch03 mid). Drop, Ranged and Super each have one name, and the gore option picks between
	/// fxBlood and fxNoBlood.
	/// </summary>
	private void HandleBloodAnimation(HeroAttackZone.AttackType type, int comboStep)
	{
		// Stays empty when nothing matches, for example a melee hit whose combo step is not
		// punch01 to punch03.
		string animName = string.Empty;
		
		switch (type)
		{
		case HeroAttackZone.AttackType.Melee:
			switch (comboStep)
			{
			case (int)HeroAttack.State.punch01:
				animName = FxBlood_UpSlash;
				break;
			case (int)HeroAttack.State.punch02:
				animName = FxBlood_DownSlash;
				break;
			case (int)HeroAttack.State.punch03:
				animName = FxBlood_MidSlash;
				break;
			}
			break;
		case HeroAttackZone.AttackType.Drop:
			animName = FxBlood_DiveSlash;
			break;
		case HeroAttackZone.AttackType.Ranged:
			animName = FxBlood_Arrow;
			break;
		case HeroAttackZone.AttackType.Super:
			animName = FxBlood_Special;
			break;
		}

		Vector3 position = m_BloodOffset;

		// Arrow hits skip the jitter, so their blood always appears exactly at m_BloodOffset.
		if (type != HeroAttackZone.AttackType.Ranged)
		{
			position += new Vector3(Random.Range(m_BloodMinPosX, m_BloodMaxPosX), Random.Range(m_BloodMinPosY, m_BloodMaxPosY), 0);
		}

		FxManager.FxType fxType = FxManager.FxType.fxBlood;

		// The animation name is passed either way; only the fx type changes with the gore option.
		if (OptionsManager.Instance.GoreActive)
		{
			fxType = FxManager.FxType.fxBlood;
		}
		else
		{
			fxType = FxManager.FxType.fxNoBlood;
		}

		FxManager.Instance.ShowFX(fxType, transform, position, false, 0f, animName);
	}

	/// <summary>
	/// Returns true when the hit kills. Score is given before the health check, so every hit
	/// scores. A Super attack forces health to 0. Example: with m_Healt 2, the first melee hit
	/// leaves 1 and enters hit (false); the second reaches 0 and kills (true).
	/// </summary>
	public virtual bool Hit(HeroAttackZone.AttackType i_Type, int i_ComboStep, Vector3 i_HitPos)
	{
		HandleBloodAnimation(i_Type, i_ComboStep);
		
		//First giving score
		int l_ScoreToAdd = ScoreManager.Instance.EnemyKilled(m_Type, i_Type, i_ComboStep);
		// The score popup appears on this enemy's game object.
		ScoreManager.Instance.SpawnFxScore(gameObject, l_ScoreToAdd);
		
		switch(i_Type)
		{
		case HeroAttackZone.AttackType.Melee:
		case HeroAttackZone.AttackType.Drop:
			AudioManager.Instance.Play(AudioID_Global.ba_hit_sword, null);
			break;
		case HeroAttackZone.AttackType.Ranged:
			AudioManager.Instance.Play(AudioID_Global.ba_hit_arrow, null);
			break;

		default:
			break;
		}
		
		//Removing life
		m_CurrentHealt--;
		
		//AND NO HIT FRAME FOR THE HIT ENEMY
		if(i_Type == HeroAttackZone.AttackType.Super)
			m_CurrentHealt = 0;
		
		
		// Set even on a killing blow; EnterHit sets it again for non-lethal hits.
		m_IsHit = true;
		if(m_CurrentHealt <= 0)
		{
			//Challenge (14/07/16) : Kill (x) enemies within (y) seconds without being hit
			ChallengeManager.Instance.KillEnemies_WhitoutHit();
			
			//Challenge : Kill an enemy using fire arrow
			if(i_Type == HeroAttackZone.AttackType.Ranged && 
			   Hero.Instance.CurrentProjectileType == ProjectileSpawner.ProjectileType.FireArrow)
				ChallengeManager.Instance.KilledWithFireArrow();
			
			//Enabling gore or not.
			if(!OptionsManager.Instance.GoreActive)
			{
				//No gore death.
				m_Animator.SetTrigger(m_DeathNoGore);
				// With gore off, every kill uses a NoGore animation, whatever the attack was.
				m_Animator.SetFloat(m_Death_Variation, EnemyManager.Instance.GetRandomAnimID(m_Type, DeathType.NoGore, m_DeathNoGore_AnimCount));
			}
			else
			{
				if(i_Type == HeroAttackZone.AttackType.Super)
				{
					//Special Death.
					m_Animator.SetTrigger(m_DeathSpecial);
					// Combo step is compared by int value with punch01 and punch02. Major applies
					// to melee or ranged hits past punch02, or to any fire arrow kill.
					m_Animator.SetFloat(m_Death_Variation, EnemyManager.Instance.GetRandomAnimID(m_Type, DeathType.Special, m_DeathSpecial_AnimCount));
				}
				//If M4
				else if((i_ComboStep > (int)HeroAttack.State.punch02 && (i_Type == HeroAttackZone.AttackType.Melee || i_Type == HeroAttackZone.AttackType.Ranged)) || 
				   (i_Type == HeroAttackZone.AttackType.Ranged 
				 && Hero.Instance.CurrentProjectileType == ProjectileSpawner.ProjectileType.FireArrow  ))
				{
					//Major Death.
					m_Animator.SetTrigger(m_DeathMajor);
					// Melee kills past punch01 that are not major fall through to Minor; a melee
					// kill at punch03 is major, at punch02 it is minor.
					m_Animator.SetFloat(m_Death_Variation, EnemyManager.Instance.GetRandomAnimID(m_Type, DeathType.Major, m_DeathMajor_AnimCount));
				}
				//Else if M3
				else if((i_ComboStep > (int)HeroAttack.State.punch01 && i_Type == HeroAttackZone.AttackType.Melee ) || 
				    (i_Type == HeroAttackZone.AttackType.Ranged
				  && Hero.Instance.CurrentProjectileType == ProjectileSpawner.ProjectileType.FireArrow  ))
				{
					//Minor Death.
					m_Animator.SetTrigger(m_DeathMinor);
					// Remaining kills, such as a punch01 melee or a Drop, use the NoGore animation
					// even with gore on.
					m_Animator.SetFloat(m_Death_Variation, EnemyManager.Instance.GetRandomAnimID(m_Type, DeathType.Minor, m_DeathMinor_AnimCount));
				}
				//Else M1 or M2
				else
				{
					//No gore death.
					m_Animator.SetTrigger(m_DeathNoGore);
					m_Animator.SetFloat(m_Death_Variation, EnemyManager.Instance.GetRandomAnimID(m_Type, DeathType.NoGore, m_DeathNoGore_AnimCount));
				}
			}
			
			// Set here, ahead of EnterDead, so anything that checks IsDead during the rest of this
			// call already sees the enemy as dead.
			m_IsDead = true;
			
			//Incrementing meter super attack. if the killing move is not the special super attack
			if(i_ComboStep > (int)HeroAttack.State.punch01
			   && i_Type != HeroAttackZone.AttackType.Super)
				SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.ComboKill);
			
			//IsDead.
			ChallengeManager.Instance.KillEnemy(i_Type);
			// Entering dead runs EnterDead, which disables colliders and unregisters the enemy.
			// The super meter gains only from combo kills past punch01 made without the Super
			// attack.
			m_SM.SetState((int)State.dead);
			
			return true;
		}
		else
		{
			// A non-lethal hit enters hit, where EnterHit applies the knockback impulse.
			m_SM.SetState((int)State.hit);
			return false;
		}
	}

	public void Hide()
	{
		// Pools the enemy immediately, whatever its state; RemoveAllEnemies uses this.
		PoolManager.Instance.PoolObject(this.gameObject);
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// TRIGGER
	//////////////////////////////////////////////////////////////////////////////
	void OnTriggerEnter2D(Collider2D i_Collider)
	{
		// Only Player-tagged colliders count, and dead or hit enemies ignore them. Requires
		// m_AttackTrigger, and in the else branch m_DamageTrigger, to be assigned. Which of the
		// enemy's colliders was touched is not checked.
		if(i_Collider.tag == "Player" && !m_IsDead && !m_IsHit)
		{
			if(m_AttackTrigger.enabled)
			{
				if(!m_AttackTriggered)
				{
					m_AttackTriggered = true;
					StartAttack(HeroAttackZone.AttackType.Melee);
				}
			}
			else
			{
				// Both triggers go off so one swing damages the hero at most once.
				m_DamageTrigger.enabled = false;
				m_AttackTrigger.enabled = false;
				Hero.Instance.PlayerHit(HeroAttackZone.AttackType.Melee, m_DamageDealt);
			}
		}
	}

	/// <summary>
	/// Hook for subclasses: player contact calls it with Melee, and CheckForRangedAttack calls it
	/// with Ranged.
	/// </summary>
	virtual protected void StartAttack(HeroAttackZone.AttackType i_AttackType)
	{
		
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// BOW
	/////////////////////////////////////////////////////////////////////////////
	protected void CheckForRangedAttack()
	{
		if(m_IsAttacking)
			return;
		
		//           [player]
		//[enemy]------|------>
		float l_Distance = m_Transform.position.x - Hero.Instance._transform.position.x;
		// Positive distance means the enemy is right of the hero. With the enemy at x=30 and the
		// hero at x=20, 10 ≤ 15 starts a ranged attack. Only m_IsAttacking and m_ProjectileCount
		// stop it from repeating every idle frame.
		if( l_Distance > 0 
		   && l_Distance <= m_BowAttackDistance
		   && m_ProjectileCount > 0)
		{
			//Start Attack 
			StartAttack(HeroAttackZone.AttackType.Ranged);
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// MELEE
	/////////////////////////////////////////////////////////////////////////////
	//Animation Event.
	virtual public void MeleeAttackHit()
	{
		//For infantry, archer and shield.
		if(m_DamageTrigger == null && m_AttackTrigger == null)
		{
			//Only attack if we are alive.
			if(!m_IsDead)			
			{
				// With no triggers assigned, the animation event damages the hero directly.
				Hero.Instance.PlayerHit(HeroAttackZone.AttackType.Melee, m_DamageDealt);
			}
		}
		//For tower, elephant, sergeant and soldat.
		else
		{
			// With triggers assigned, the event arms the damage trigger, so the hero is damaged on
			// the next contact inside OnTriggerEnter2D.
			m_DamageTrigger.enabled = true;
			m_AttackTrigger.enabled = false;
		}
	}
	
	protected void MeleeAttack()
	{
		if (!m_IsAttacking)
		{
			AudioManager.Instance.Play(RenneVan.AudioBankID.Audio_Enemy, RenneVan.AudioID_Global.en_mele, m_Transform);
			m_IsAttacking = true;
			// Invoke looks ResetAttack up by its string name, so renaming that method breaks the
			// reset without a compile error.
			Invoke("ResetAttack", 1f);
			m_Animator.SetTrigger(m_MeleeAttackTrigger);
		}
	}
	
	void ResetAttack()
	{
		// Lets MeleeAttack and CheckForRangedAttack act again.
		m_IsAttacking = false;
	}
}
