/*
 * Drives the player character: a state machine over the nine HeroState values decides which
 * physics, animation and hit zones are active. Input callbacks (OnTap, OnSwipeUp, OnSwipeRight,
 * OnShootArrow) request state changes through guards such as CanAttack, CanJump and CanThrowArrow.
 * Update ticks the state machine, retries buffered jumps, eases the bow draw and runs the hurt
 * blink; FixedUpdate sets horizontal velocity per state and freezes the body while the game is
 * paused. Melee combos are counted by the nested ComboHandler, whose index picks the attack
 * trigger, hit zone and speed burst. Awake must run before Start, which registers the states and
 * enters Idle. Attacks and the bow stay blocked until Init sets m_Initialized and OnRoarCompleted
 * sets m_RoaredDone.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using DaltaZo;
using RenneVan;
using DRAVATRO_StateMachine;

public class Hero : Singleton<Hero>
{
	/// <summary>
	/// The values are used as int state ids by the StateMachine and compared by IsGround,
	/// IsAttacking and IsDead. Idle is 0, the lowest value, which OnComboOver's range check depends
	/// on.
	/// </summary>
	public enum HeroState
	{
		Idle = 0,
		Run = 1,
		Jump = 2,
		Air = 3,
		Attack = 4,
		FlyingAttack = 5,
		SuperAttack = 6,
		FlyingSuperAttack = 7,
		Dead = 8
	}
	
	// Collision layers.
	public const int m_LAYER_PLATFORM = 10, m_LAYER_HERO = 11, m_LAYER_DEATHPIT = 12, m_LAYER_CHEST = 18;
	
	/// <summary>
	/// Half extents of the box that OnRunStateUpdate checks, centred CharacterHeight below the
	/// transform. With the hero at (0, 0) the box spans x -0.25..0.25 and y -1.6..-0.4.
	/// </summary>
	public const float GroundDetectionHalfWidth = 0.25f;
	public const float GroundDetectionHalfHeight = 0.6f;
    private const float CharacterHeight = 1f;
	
	/// <summary>
	/// Base value only. m_PlayerHealth starts equal to it, and GetPlayerMaxHealth adds the powerup
	/// boost on top.
	/// </summary>
	public const float m_PlayerMaxHealth = 100f;
	
	private const float m_IdleTime = 0.0f;
	/// <summary>
	/// Number of melee combo steps, and also how many m_MeleeAttackZone entries Start and
	/// HideAllMeleeAttackZone index, so that array needs at least three elements. ComboHandler
	/// clamps its index to 1..3 with it.
	/// </summary>
	private const int m_MaxCombo = 3;
	/// <summary>
	/// Exclusive upper bound of the random ComboVariation used for hurt reactions and for the last
	/// combo swing, giving 0, 1 or 2.
	/// </summary>
	private const int m_HurtAnimationAmountNeeded = 3;
	
	[HeaderAttribute("Hero Stats")]
	[SerializeField] private float m_MaxAimingTime = 3f;
	/// <summary>
	/// Minimum seconds after entering Jump before a tap can start a FlyingAttack.
	/// </summary>
	[SerializeField] private float m_MinDelayBetweenJumpAndAttack = 0.1f;
	/// <summary>
	/// Magnitude of the downward force applied once when FlyingAttack is entered.
	/// </summary>
	[SerializeField] private float m_DropAttackSpeed = 500;
	[SerializeField] private float m_ArrowSpeed = 20;
	[SerializeField] [Range(0, 10)] private int m_ArrowDurability = 3;
	[SerializeField] private float m_PlayerHealth = m_PlayerMaxHealth;
	/// <summary>
	/// Length in seconds of the post-hit window during which further hits are ignored and the body
	/// blinks.
	/// </summary>
	[SerializeField] private float m_PlayerInvincibilityTime = 2f;
	/// <summary>
	/// Interval at which the blink target flips between 0 and 1 inside the hit window.
	/// </summary>
	[SerializeField] private float m_PlayerInvincibilityBlinkingTime = 0.5f;
	/// <summary>
	/// MoveX writes this speed in Run, Dead and super attack states, and in Attack without a speed
	/// burst.
	/// </summary>
	[SerializeField] private float m_RunVelocityGround = 4;
	/// <summary>
	/// Horizontal speed used in Jump and Air.
	/// </summary>
	[SerializeField] private float m_RunVelocityAir = 8;
	/// <summary>
	/// Horizontal speed used during FlyingAttack.
	/// </summary>
	[SerializeField] private float m_RunVelocityDrop = 1;
	/// <summary>
	/// Vertical velocity set once when Jump is entered.
	/// </summary>
	[SerializeField] private float m_JumpVelocity = 15;
	/// <summary>
	/// Seconds after a jump request before an arrow shot is accepted; IsShootingArrowValid divides
	/// the elapsed time by timeScale before comparing.
	/// </summary>
	[SerializeField] private float m_DelayBetweenJumpAndShootArrow = 0.5f;
	/// <summary>
	/// Rate per second at which m_CurrentBowIntensity moves toward its target.
	/// </summary>
	[SerializeField] private float m_BowIntensitySpeed = 4;
	/// <summary>
	/// Pitch the music and enemy banks ramp down to while the bow is drawn, and back up from when
	/// it is put away.
	/// </summary>
	[SerializeField] private float m_BowPitchEffect = 0.75f;
	[SerializeField] private float m_BlinkingSpeed = 10;
	/// <summary>
	/// Added to the transform position to get the arrow spawn point.
	/// </summary>
	[SerializeField] private Vector3 m_CharacterCenterOffset;
	/// <summary>
	/// Added to the bow's local position before TransformPoint to get the origin of the aiming
	/// line.
	/// </summary>
	[SerializeField] private Vector3 m_BowOffset = new Vector3(-4, -0.5f, 0);
	/// <summary>
	/// Speed-burst velocity per combo step, read at combo index minus one, so it needs one entry
	/// per step.
	/// </summary>
	[SerializeField] private float[] m_RunVelocityAttack;
	
	[HeaderAttribute("Input")]
	[SerializeField] private float m_JumpInputDelay = 0.3f;
	
	[HeaderAttribute("Hero Component")]
	[SerializeField] private Animator m_Animator;
	[SerializeField] private GameObject m_UrumiGO;
	[SerializeField] private Animator m_UrumiAnimator;
	/// <summary>
	/// One zone per combo step; during a swing only the zone for the current step is active.
	/// </summary>
	[SerializeField] private HeroAttackZone[] m_MeleeAttackZone;
	[SerializeField] private HeroAttackZone m_DropAttackZone;
	[SerializeField] private ProjectileTrajectory m_ArrowTrajectory;
	[SerializeField] private BoxCollider2D m_BowCollider;
	[SerializeField] private GameObject[] m_ArmorGO;
	[SerializeField] private GameObject[] m_ChestGO;
	[SerializeField] private Transform m_FeetTransform;
	[SerializeField] private Transform m_SwordTransform;
	[SerializeField] private Transform m_ThoraxTransform;
	[SerializeField] private Transform m_BowTransform;
	/// <summary>
	/// Arrow props shown on the body by AddArrowHurt and hidden five seconds later by
	/// UpdateArrowHurtTime, using the parallel m_ArrowHurtTime array.
	/// </summary>
	[SerializeField] private GameObject[] m_ArrowHurtGO;
	
	[HideInInspector] public Transform _transform;
	
	private Rigidbody2D _rigidbody;
	
	/// <summary>
	/// Velocity captured when a pause begins. It is restored on resume only if the roar has
	/// finished.
	/// </summary>
	private Vector3 m_SaveVelocity = Vector3.zero;
	
	/// <summary>
	/// True while the hero's own pause handling is applied, so FixedUpdate acts once at each pause
	/// edge rather than every step.
	/// </summary>
	private bool m_HeroPause;
	private StateMachine m_StateMachine;
	/// <summary>
	/// Set for the invincibility window after a hit. It blocks PlayerHit and drives
	/// UpdatePlayerBlinking.
	/// </summary>
	private bool m_PlayerHit = false;
	private float m_PlayerHitStartingTime;
	/// <summary>
	/// Starts at the lowest float so the first blink toggle fires at once.
	/// </summary>
	private float m_PlayerLastBlinkTime = -float.MaxValue;
	private ProjectileSpawner.ProjectileType m_CurrentProjectileType;
	private HUDWindow m_HudWindow;
	/// <summary>
	/// float.MaxValue means no attack has been recorded; TriggerAttack sets it on first use and
	/// ResetCombo clears it.
	/// </summary>
	private float m_PlayerLastAttackTime = float.MaxValue;
	private ComboHandler m_ComboHandler = new ComboHandler();
	/// <summary>
	/// Copy of the combo index of the last triggered swing, for outside readers.
	/// </summary>
	private int m_ComboStep = 1;
	/// <summary>
	/// Whether the current swing has connected. A swing that misses lets OnTap and the attack exits
	/// reset the combo.
	/// </summary>
	private bool m_EnemyHitFromLastAttack;
	/// <summary>
	/// Same hit flag, but used to decide whether the score multiplier is lost on a miss.
	/// </summary>
	private bool m_EnemyHitForScoreCombo;
	/// <summary>
	/// Set by PlayerDead and cleared in OnRevived; IsDead also reads true whenever the state is
	/// Dead.
	/// </summary>
	private bool m_IsDead;
	public bool IsDead { get {return m_StateMachine.CurrentState == (int)HeroState.Dead || m_IsDead;} }
	/// <summary>
	/// Only Run, Attack and SuperAttack count as grounded. OnTap, OnSwipeRight, OnComboOver and
	/// OnSuperAttackCompleted treat every other state, Idle included, as airborne.
	/// </summary>
	public bool IsGround { get { return m_StateMachine.CurrentState == (int)HeroState.Run ||
										m_StateMachine.CurrentState == (int)HeroState.Attack ||
											m_StateMachine.CurrentState == (int)HeroState.SuperAttack; } }
	/// <summary>
	/// CanAttack rejects FlyingAttack, so inside OnTap this is true only in the ground Attack
	/// state.
	/// </summary>
	public bool IsAttacking { get { return m_StateMachine.CurrentState == (int)HeroState.Attack ||
												m_StateMachine.CurrentState == (int)HeroState.FlyingAttack; } }
	/// <summary>
	/// Set by TriggerAttack and cleared by OnSpeedBurstCompleted; while set, MoveX uses the
	/// per-step burst speed in Attack.
	/// </summary>
	private bool m_UseSpeedBurst;
	public int ComboStep { get { return m_ComboStep; } }
	/// <summary>
	/// Shared field: Idle entry stores the time in it, while the Dead state uses it as a countdown
	/// in unscaled seconds.
	/// </summary>
	private float m_StartingTime = float.MaxValue;
	/// <summary>
	/// Time Jump was last entered, used for the tap-to-air-attack delay; m_JumpStartingTime is set
	/// when the jump is requested and gates arrow shots.
	/// </summary>
	private float m_LastJumpStartingTime = -float.MaxValue;
	private float m_JumpStartingTime = -float.MaxValue;
	/// <summary>
	/// When set, PlayerHit ignores all damage.
	/// </summary>
	public bool Invincible { get; set; }
	
	private float m_CurrentPlayerHealth;
	/// <summary>
	/// Cleared by TriggerAttack and set back by OnAttackCompleted, so a combo continuation waits
	/// for the current swing to finish.
	/// </summary>
	private bool m_CanAttack = true;
	/// <summary>
	/// Lets ShowBow run its sounds, slow motion and pitch changes only when the bow's visible state
	/// changes, not every frame.
	/// </summary>
	private bool m_IsBowShown;
	
	private List<Renderer> m_MeshRenderers = new List<Renderer>();
	
	/// <summary>
	/// Set by Init; the attack, super attack and bow guards return false until then.
	/// </summary>
	private bool m_Initialized = false;
	
	public float RunVelocityGround { get { return m_RunVelocityGround; } }
	public ProjectileSpawner.ProjectileType CurrentProjectileType { get { return m_CurrentProjectileType; } }
	public float CurrentPlayerHealth { get { return m_CurrentPlayerHealth; } }
	
	/// <summary>
	/// Time of the last buffered jump request; pushed to float.MinValue once consumed so the
	/// request expires.
	/// </summary>
	private float m_JumpInputStartTime = -float.MaxValue;
	
	private float m_TargetBowIntensity, m_CurrentBowIntensity;
	private float m_TargetBlinkLerp, m_CurrentBlinkLerp;
	/// <summary>
	/// Unscaled time the bow was drawn; float.MaxValue while hidden so the aiming timeout cannot
	/// fire.
	/// </summary>
	private float m_ShowBowStartingTime = float.MaxValue;
	
	/// <summary>
	/// Set by OnRoarCompleted and cleared by StartRoar and doRespawn; the attack and bow guards and
	/// the velocity restore on resume depend on it.
	/// </summary>
	public bool m_RoaredDone = false;
	
	/// <summary>
	/// Set while touching a collider tagged Shield; the jump effect is skipped while it is true.
	/// </summary>
	private bool m_IsOnSergeantShield = false;
	
	/// <summary>
	/// Show time per arrow prop, or float.MaxValue for hidden props so they never time out.
	/// </summary>
	private float[] m_ArrowHurtTime;
	
	/// <summary>
	/// Set on entering Dead and cleared by StartRoar; it blocks all attack and bow guards while
	/// dying.
	/// </summary>
	private bool m_DeathSequenceStarted = false;
	/// <summary>
	/// Marks that the Dead countdown has finished its first phase and shown the overlay.
	/// </summary>
	private bool m_IsDeathSequenceDone = false;
	/// <summary>
	/// Hero animator mode saved by OnPauseStart and restored to both animators by OnPauseExit.
	/// </summary>
	private AnimatorUpdateMode m_AnimatorUpdateMode;
	
	/// <summary>
	/// Limits the empty-quiver sound to once per drag; cleared when the drag ends or falls short of
	/// the threshold.
	/// </summary>
	private bool m_ArrowThrowAttempted;
	
    /// <summary>
    /// Caches components and puts the hit zones, bow and animators into their resting setup. The
    /// state machine is created here, but its states are only added in Start, so SetState must not
    /// be called before Start runs.
    /// </summary>
    public override void Awake()
	{
		// Default initialization
		base.Awake();
		
		// Every prop starts at float.MaxValue so the five-second expiry check never fires for a
		// hidden prop.
		m_ArrowHurtTime = new float[m_ArrowHurtGO.Length];
		for(int i = 0; i < m_ArrowHurtGO.Length; i++)
		{
			m_ArrowHurtTime[i] = float.MaxValue;
		}
		
		m_UrumiGO.SetActive(false);
		
		// Gameplay properties initialization
		_transform = transform;
		_rigidbody = GetComponent<Rigidbody2D>();
		// Only rotation is frozen here; Idle, the super attack states and death add an X freeze on
		// top.
		_rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
		
		// Gameplay systems initialization
		m_StateMachine = new StateMachine();
		HideAllMeleeAttackZone();
		m_DropAttackZone.gameObject.SetActive(false);
		
		// Pushes the starting intensity of 0 so the bow blend matches m_CurrentBowIntensity from
		// the first frame.
		m_Animator.SetFloat("Arc_Intensity", m_CurrentBowIntensity);
		
		m_Animator.updateMode = AnimatorUpdateMode.Normal;
		m_UrumiAnimator.updateMode = AnimatorUpdateMode.Normal;
		
		// Collects every renderer under the animator once, so BlinkCharacter can update them
		// without searching each frame.
		m_MeshRenderers.Clear();
		Transform[] animatorChildTransforms = m_Animator.gameObject.GetComponentsInChildren<Transform>();
		for(int i = 0; i < animatorChildTransforms.Length; i++)
		{
			Renderer animatorChildRenderer = animatorChildTransforms[i].GetComponent<Renderer>();
			if(animatorChildRenderer != null)
				m_MeshRenderers.Add(animatorChildRenderer);
		}
		
	}
	
	/// <summary>
	/// Registers the states, wires each melee zone and the drop zone to the hit callbacks, then
	/// enters Idle. Audio loading runs as a coroutine and calls OnAudioLoaded when done.
	/// </summary>
	private void Start()
	{
		StartCoroutine(AudioManager.Instance.LoadGameplayAudioPool(OnAudioLoaded));
		
		m_IsDead = false;
		
		InitStateMachine();
		
		// Requires m_MeleeAttackZone to hold at least m_MaxCombo entries.
		for(int i = 0; i < m_MaxCombo; i++)
			m_MeleeAttackZone[i].SetCallback(OnEnemyHit);
		
		m_DropAttackZone.SetCallback(OnEnemyHit_DropAttack);
		
		m_StateMachine.SetState((int)HeroState.Idle);
	}
	
	/// <summary>
	/// Starts the ambient music unless the intro sequence is being shown.
	/// </summary>
	private void OnAudioLoaded()
	{
		if(!ProgressionManager.Instance.ShowIntroSequence)
		{
			AudioManager.Instance.Play(AudioID_Global.mu_ambiance);
		}
	}
	/// <summary>
	/// Handles pause edges and horizontal movement. On entering pause it stops the animator, saves
	/// the velocity and freezes the body once. On leaving pause it restores animator speed and,
	/// only after the roar, the saved velocity and the rotation-only constraint. While unpaused,
	/// MoveX runs in every state except Idle.
	/// </summary>
	private void FixedUpdate()
	{
		if(IsDead)
			return;
		
		// While time is stopped, as during a super attack, nothing here runs, so pause edges are
		// only noticed once time resumes.
		if( Time.timeScale <= 0 )
			return;
		
		if(!GameplayManager.Instance.IsPause)
		{
			//On exit pause
			if(m_HeroPause)
			{
				m_HeroPause = false;
				m_Animator.speed = 1;
				if(m_RoaredDone)
				{
					_rigidbody.velocity = m_SaveVelocity;
					_rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
				}
			}
			if(m_StateMachine.CurrentState != (int)HeroState.Idle)
				MoveX();
		}
		else
		{
			if(!m_HeroPause)
			{
				m_HeroPause = true;
				m_Animator.speed = 0;
				m_SaveVelocity = _rigidbody.velocity;
				_rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
			}
		}
	}
	
	/// <summary>
	/// Saves the hero animator's mode for OnPauseExit, then puts both animators on Normal so they
	/// follow scaled time.
	/// </summary>
	public void OnPauseStart()
	{
		m_AnimatorUpdateMode = m_Animator.updateMode;
		m_Animator.updateMode = AnimatorUpdateMode.Normal;
		m_UrumiAnimator.updateMode = AnimatorUpdateMode.Normal;
	}
	
	/// <summary>
	/// Both animators receive the hero animator's saved mode, so OnPauseStart must have run first.
	/// </summary>
	public void OnPauseExit()
	{
		m_Animator.updateMode = m_AnimatorUpdateMode;
		m_UrumiAnimator.updateMode = m_AnimatorUpdateMode;
	}
	
	/// <summary>
	/// Ticks the state machine every frame, even when dead or paused. Outside death and pause it
	/// retries the buffered jump, calls RollBackLevel when x passes 10, eases the bow intensity
	/// toward its target and expires arrow props. Aiming and blinking are updated in every case.
	/// </summary>
	private void Update()
	{
		m_StateMachine.OnUpdate();
		
		if(!IsDead && !GameplayManager.Instance.IsPause)
		{
			HandleJump();
			
			if(_transform.position.x > 10)
			{
				GameplayManager.Instance.RollBackLevel(10);
			}
			
			// The increase is divided by timeScale so the draw keeps real-time pace in slow
			// motion: at speed 4, timeScale 0.5 and deltaTime 0.01 it rises 0.08 in one frame. A
			// value below 0 is first snapped to 0 instead of stepped.
			if(m_CurrentBowIntensity < m_TargetBowIntensity)
			{
				if(m_CurrentBowIntensity < 0)
				{
					m_CurrentBowIntensity = 0;
				}
				else
				{
					m_CurrentBowIntensity += Time.deltaTime * m_BowIntensitySpeed / Time.timeScale;
				}
				m_Animator.SetFloat("Arc_Intensity", m_CurrentBowIntensity);
			}
			else if(m_CurrentBowIntensity > m_TargetBowIntensity)
			{
				// Above 1 the value is first snapped to 1; otherwise it falls by scaled time only.
				if(m_CurrentBowIntensity > 1)
				{
					m_CurrentBowIntensity = 1;
				}
				else
				{
					m_CurrentBowIntensity -= Time.deltaTime * m_BowIntensitySpeed;
				}
				m_Animator.SetFloat("Arc_Intensity", m_CurrentBowIntensity);
			}
			
			UpdateArrowHurtTime();
		}
		else if(m_StateMachine.CurrentState == (int)HeroState.Dead)
		{
		}
		
		UpdateArrowIntensityLine();
		UpdatePlayerBlinking();
	}
	
	/// <summary>
	/// Marks the hero initialized, takes the projectile type from the powerup manager and fills
	/// health to the boosted maximum. When any health boost exists, armor objects replace chest
	/// objects. m_ChestGO is indexed up to m_ArmorGO's length, so it needs at least as many
	/// entries.
	/// </summary>
	public void Init()
	{
		m_Initialized = true;
		
		SetNewProjectileType(PowerupManager.Instance.GetProjectileType());
		
		m_CurrentPlayerHealth = GetPlayerMaxHealth();
		
		bool hasArmorPowerUp = PowerupManager.Instance.GetPlayerHealthBoost() > 0f;
		for(int i = 0; i < m_ArmorGO.Length; i++)
		{
			m_ChestGO[i].SetActive(!hasArmorPowerUp);
			m_ArmorGO[i].SetActive(hasArmorPowerUp);
		}
	}
	
	/// <summary>
	/// Sets m_RoaredDone, which unlocks attacks and the bow, and starts running.
	/// </summary>
	public void OnRoarCompleted()
	{
		m_RoaredDone = true;
		m_StateMachine.SetState((int)HeroState.Run);
	}
	
	public void SetNewProjectileType(ProjectileSpawner.ProjectileType type)
	{
		m_CurrentProjectileType = type;
	}
	
	/// <summary>
	/// Base 100 with a boost of 25 gives 125.
	/// </summary>
	public float GetPlayerMaxHealth()
	{
		return m_PlayerHealth + PowerupManager.Instance.GetPlayerHealthBoost();
	}
	
	/// <summary>
	/// Called by the melee and drop zones. Only the first connect of a swing advances the combo, so
	/// one swing hitting several enemies counts once. While the combo is not complete, the
	/// last-attack time is refreshed.
	/// </summary>
	public void OnEnemyHit()
	{
		if(!m_EnemyHitFromLastAttack)
		{
			m_ComboHandler.EnemyHit();
		}
		m_EnemyHitForScoreCombo = true;
		m_EnemyHitFromLastAttack = true;
		
		if(!m_ComboHandler.m_ComboCompleted)
		{
			m_PlayerLastAttackTime = Time.time;
		}
	}
	
	public void OnEnemyHit_DropAttack()
	{
		OnEnemyHit();
	}
	
	/// <summary>
	/// Shared by lethal hits and pit falls; entering Dead starts the death countdown.
	/// </summary>
	public void PlayerDead()
	{
		m_IsDead = true;
		m_StateMachine.SetState((int)HeroState.Dead);
	}
	
	/// <summary>
	/// Works only with gore on. A random prop is shown and its timer restarts, even if that prop
	/// was already visible.
	/// </summary>
	public void AddArrowHurt()
	{
		if(OptionsManager.Instance.GoreActive)
		{
			int arrowHurtID = UnityEngine.Random.Range(0, m_ArrowHurtGO.Length);
			m_ArrowHurtGO[arrowHurtID].SetActive(true);
			m_ArrowHurtTime[arrowHurtID] = Time.time;
		}
	}
	
	public void PlayerHit(HeroAttackZone.AttackType type, int dmg)
	{
		// Hits are ignored once dead, during the post-hit blink window, while Invincible is set, or
		// during either super attack state.
		if(IsDead || m_PlayerHit || Invincible || m_StateMachine.CurrentState == (int)HeroState.SuperAttack || m_StateMachine.CurrentState == (int)HeroState.FlyingSuperAttack)
			return;
		
		// UpdatePlayerHealth clamps at 0, so any hit at or beyond the remaining health lands on
		// exactly 0 and triggers death below. If no HUD window is found, health stays unchanged.
		ChallengeManager.Instance.PlayerHit();
		UpdatePlayerHealth(-dmg);
		
		AudioManager.Instance.Play(AudioID_Global.ba_hurt);
		
		if(m_CurrentPlayerHealth == 0)
		{
			PlayerDead();
		}
		else
		{
			// A non-lethal hit picks one of three hurt reactions through ComboVariation and opens
			// the invincibility window that UpdatePlayerBlinking times.
			int hurtAnimationValue = UnityEngine.Random.Range(0, m_HurtAnimationAmountNeeded);
			m_Animator.SetFloat("ComboVariation", hurtAnimationValue);
			
			m_PlayerHit = true;
			m_PlayerHitStartingTime = Time.time;
			
			ScoreManager.Instance.LoseMultiplier( ScoreManager.LoseMultiplierEvent.HeroHitted );
		}
		
		{
			// The hurt effect plays for lethal and non-lethal hits alike; the gore option picks
			// the asset variant.
			string fxName = string.Empty;
			if(OptionsManager.Instance.GoreActive)
			{
				fxName = "fxBajiraoHurt_Blood";
			}
			else
			{
				fxName = "fxBajiraoHurt_NoBlood";
			}
			
			FxManager.Instance.ShowFX(FxManager.FxType.fxBajiraoHurt, m_ThoraxTransform, new Vector3(-0.35f, -0.8f, -1f), false, 0, fxName);
		}
	}
	
	/// <summary>
	/// Records the request time rather than jumping only now. A swipe that comes slightly early is
	/// still honored by Update's HandleJump within m_JumpInputDelay.
	/// </summary>
	public void OnSwipeUp()
	{
		if(IsDead)
			return;
		
		if(InputManager.Instance.m_ControlEnabler.m_JumpActive)
		{
			m_JumpInputStartTime = Time.time;
			TutorialManager.Instance.OnInput();
			
			HandleJump();
		}
	}
	
	public void OnSwipeDown()
	{
		if(IsDead)
			return;
	}

	/// <summary>
	/// CanUseSuperAttack checks for a full meter. The grounded check then picks the ground or
	/// flying variant, and both variants share one enter and exit pair.
	/// </summary>
	public void OnSwipeRight()
	{
		if(!CanUseSuperAttack())
			return;
		
		TutorialManager.Instance.OnInput();
		
		if(IsGround)
			m_StateMachine.SetState((int)HeroState.SuperAttack);
		else
			m_StateMachine.SetState((int)HeroState.FlyingSuperAttack);
	}
	
	/// <summary>
	/// In Attack, a tap continues the combo only after the previous swing has finished
	/// (m_CanAttack) and while the combo is not complete. If the previous swing missed, the combo
	/// first restarts at step 1. From a ground state the tap enters Attack; in the air it enters
	/// FlyingAttack once the minimum delay since the jump has passed.
	/// </summary>
	public void OnTap()
	{
		if(CanAttack())
		{
			TutorialManager.Instance.OnInput();
			
			if(IsAttacking)
			{
				if(m_CanAttack && !m_ComboHandler.m_ComboCompleted)
				{
					if(!m_EnemyHitFromLastAttack)
					{
						m_ComboHandler.ResetCombo();
					}
					
					TriggerAttack();
				}
			}
			else if(IsGround)
			{
				// trigger ground attack
				m_StateMachine.SetState((int)HeroState.Attack);
			}
			else if(Time.time - m_LastJumpStartingTime >= m_MinDelayBetweenJumpAndAttack)
			{
				// trigger air attack
				m_StateMachine.SetState((int)HeroState.FlyingAttack);
			}
		}
	}
	
	/// Super Attack
	
	public void UseSuperAttack()
	{
		// Starts slow motion with fixed parameters before handing over to SuperAttackManager.
		SlowMoManager.SlowMoData data = new SlowMoManager.SlowMoData();
		data.Set(0.085f, 0.0f, 1.5f, 0.5f, 0f);
		SlowMoManager.Instance.StartSloMo(data);
		
		SuperAttackManager.Instance.UseSuperAttack();
	}
	
	/// <summary>
	/// Hides m_UrumiGO, which the super attack enter shows. IsGround is still evaluated in the
	/// super attack state, so the ground variant returns to Run and the flying variant to Air.
	/// </summary>
	public void OnSuperAttackCompleted()
	{
		m_UrumiGO.SetActive(false);
		
		if(IsGround)
			m_StateMachine.SetState((int)HeroState.Run);
		else
			m_StateMachine.SetState((int)HeroState.Air);
	}
	
	/// Combo
	
	public void OnComboOver()
	{
		// The state check passes for every HeroState value because Idle is 0. Attack and
		// SuperAttack then go to Run, and every other state goes to Air.
		m_ComboHandler.ResetCombo();
		
		if(m_StateMachine.CurrentState >= (int)HeroState.Idle)
		{
			if(IsGround)
				m_StateMachine.SetState((int)HeroState.Run);
			else
				m_StateMachine.SetState((int)HeroState.Air);
		}
	}
	
	//OnTriggerEnter2D Specific Objects
	void OnTriggerEnter2D(Collider2D collider)
	{
		// Only the chest layer reacts; other trigger layers are ignored.
		int layerIdx = collider.gameObject.layer;
		switch(layerIdx)
		{
			case Hero.m_LAYER_CHEST:
			{
				m_Animator.SetTrigger("OpenChest");
			}
			break;
		}
	}
	
	public void OnOpenChest()
	{
		// Stops the current slow motion first, then starts a new one with fixed values.
		SlowMoManager.Instance.StopSloMo(true);
		
		SlowMoManager.SlowMoData data = new SlowMoManager.SlowMoData();
		data.Set(0.085f, 0.0f, 0.5f, 0.1f, 0f);
		SlowMoManager.Instance.StartSloMo(data);
	}
	
	public void OnSpeedBurstCompleted()
	{
		m_UseSpeedBurst = false;
	}
	
	/// <summary>
	/// Re-enables combo continuation in OnTap after TriggerAttack cleared it.
	/// </summary>
	public void OnAttackCompleted()
	{
		m_CanAttack = true;
	}
	
	public void PlayerFellInPit()
	{
		// Replaces any slow motion with the spike-death one before PlayerDead. Dead's enter
		// callback checks SlowMoManager.IsActive to choose its own slow motion and countdown
		// length.
		SlowMoManager.Instance.StopSloMo(false);
		SlowMoManager.Instance.StartSloMo(SlowMoManager.Instance.m_DeathBySpikeData);
		
		PlayerDead();
	}
	
	//Bow Methods
	
	public void OnShootArrow()
	{
		// Called when the drag is released. Once throwing is allowed the bow is put away first. An
		// arrow is fired only if the jump delay has passed and the drag went left, past the
		// threshold and within bow range. The direction passed is start minus current, so a drag
		// to the left and down shoots right and up.
		if(CanThrowArrow())
		{
			ShowBow(false);
			
			if(IsShootingArrowValid())
			{
				if(InputManager.Instance.m_CurrentDragPosition.x < InputManager.Instance.m_StartingDragPosition.x
					&& InputManager.Instance.IsDragLongerThanThreshold()
						&& InputManager.Instance.IsDragWithinBowRange())
				{
					// In the tutorial no arrow is spent.
					if(!GameplayManager.Instance.IsInTutorial())
					{
						GameplayManager.Instance.UpdateArrowAmount(-1);
					}
					
					TutorialManager.Instance.OnInput();
					m_Animator.SetTrigger("ThrowArrow");
					AudioManager.Instance.Play(AudioID_Global.ba_shoot);
					
					ProjectileSpawner.SpawnArrow(m_CurrentProjectileType,
						Hero.m_LAYER_HERO,
							_transform.position + m_CharacterCenterOffset,
							InputManager.Instance.m_StartingDragPosition - InputManager.Instance.m_CurrentDragPosition,
							m_ArrowSpeed,
							!IsGround,
							m_ArrowDurability);
				}
			}
		}
	}
	
	//Other Methods
	
	public void OnTorsoAnimIdleEnter()
	{
		// Torso layer 1 weight is zeroed while the torso idles and restored on exit; Dead entry
		// also zeroes it.
		m_Animator.SetLayerWeight(1, 0);
	}
	
	public void OnTorsoAnimIdleExit()
	{
		m_Animator.SetLayerWeight(1, 1);
	}

	/// <summary>
	/// Called by the Dead countdown at the end of its first phase. It freezes the body fully and
	/// fades the HUD to the death screen if the HUD window exists.
	/// </summary>
	public void OnDeathShowOverlay()
	{
		_rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
		
		HUDWindow hudWindow = WindowsManager.Instance.GetWindow(WindowID.ID.HUDWindow) as HUDWindow;
		if(hudWindow != null)
		{
			hudWindow.ShowDeathFade(true);
		}
	}
	
	/// <summary>
	/// Same animator resets as OnRevived, without changing state or clearing enemies.
	/// </summary>
	public void ResetAnimState()
	{
		// reset animator parameters
		m_Animator.ResetTrigger("Death");
		m_Animator.SetBool("Idle", true);
		m_Animator.SetBool("Run", false);
		m_Animator.SetBool("Land", false);
        m_Animator.SetBool("Jump", false);
        m_Animator.SetBool("Fall", false);
        m_Animator.SetBool("DropAttack", false);
		m_Animator.SetBool("Bow", false);
	}
		
	/// <summary>
	/// Restores health, restarts the ambient music if it stopped and begins the roar, which keeps
	/// attacks locked until OnRoarCompleted. The health amount is cast to int before adding: a max
	/// of 112.5 from 0 health adds 112, giving 112. The position is set last.
	/// </summary>
	public void doRespawn(Vector3 _position)
	{
		m_Animator.SetBool("Idle", false);
		m_RoaredDone = false;
		
		UpdatePlayerHealth((int)GetPlayerMaxHealth());
		
		if(!AudioManager.Instance.IsPlaying(AudioID_Global.mu_ambiance))
		{
			AudioManager.Instance.Play(AudioID_Global.mu_ambiance);
		}
		
		StartRoar();
		AudioManager.Instance.Play(AudioID_Global.ba_resurected);
		
		_transform.position = _position;
	}

	/// <summary>
	/// Run by the Dead countdown after GameplayManager.PlayerDied. It clears enemies and visible
	/// arrows, resets the animator flags and returns to Idle; SetState(Idle) is called both before
	/// and after m_IsDead is cleared.
	/// </summary>
	void OnRevived()
	{
		m_StateMachine.SetState((int)HeroState.Idle);

		EnemyManager.Instance.RemoveAllEnemies();
		ProjectileManager.Instance.RemoveAllVisibleArrows();

		// reset animator parameters
		m_Animator.ResetTrigger("Death");
		m_Animator.SetBool("Idle", true);
		m_Animator.SetBool("Run", false);
		m_Animator.SetBool("Land", false);
        m_Animator.SetBool("Jump", false);
        m_Animator.SetBool("Fall", false);
        m_Animator.SetBool("DropAttack", false);
		m_Animator.SetBool("Bow", false);

		// reset internal and public variables
		m_IsDead = false;
		m_StateMachine.SetState((int)HeroState.Idle);
	}

	#region private methods
	
    /// <summary>
    /// Consumes a buffered swipe if it is no older than m_JumpInputDelay and the state allows a
    /// jump. With the 0.3 default, a swipe at t=5.0 while in Air still jumps if landing switches to
    /// Run by t=5.3. Setting the request time to float.MinValue makes its age huge, so one swipe
    /// jumps at most once.
    /// </summary>
    private void HandleJump()
    {
    	if(Time.time - m_JumpInputStartTime > m_JumpInputDelay)
    		return;
    	
    	if(!CanJump())
    		return;
    	
    	m_JumpInputStartTime = float.MinValue;
    	
        m_JumpStartingTime = Time.time;
        m_StateMachine.SetState((int)HeroState.Jump);
    }
	
	/// <summary>
	/// Hides each shown prop five seconds after it appeared; hidden props hold float.MaxValue,
	/// whose age is negative.
	/// </summary>
	private void UpdateArrowHurtTime()
	{
		for(int i = 0; i < m_ArrowHurtTime.Length; i++)
		{
			if(Time.time - m_ArrowHurtTime[i] >= 5.0f)
			{
				m_ArrowHurtTime[i] = float.MaxValue;
				m_ArrowHurtGO[i].SetActive(false);
			}
		}
	}
	
    /// <summary>
    /// Rejects a ground shot whose drag points upward more than sideways, and any shot too soon
    /// after a jump request. The elapsed time is divided by timeScale: at timeScale 0.5, 0.3 s of
    /// game time counts as 0.6, which passes the 0.5 default.
    /// </summary>
    private bool IsShootingArrowValid()
    {
        Vector2 shootingDirection = InputManager.Instance.m_CurrentDragPosition - InputManager.Instance.m_StartingDragPosition;
        if(IsGround && Mathf.Abs(shootingDirection.y) > Mathf.Abs(shootingDirection.x) && shootingDirection.y > 0)
        {
        	return false;
        }
        if((Time.time - m_JumpStartingTime) / Time.timeScale < m_DelayBetweenJumpAndShootArrow)
        {
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Adds the amount, clamps the result to 0..max, and sends the fraction to the HUD meter.
    /// Health changes only when the HUD window can be found. For example, 30 health minus 50 clamps
    /// to 0 and the meter shows 0.
    /// </summary>
    public void UpdatePlayerHealth(int amount)
    {
    	if(m_HudWindow == null)
    		GetHudWindow();
    	
    	if(m_HudWindow != null)
    	{
	        m_CurrentPlayerHealth += amount;
	        m_CurrentPlayerHealth = Mathf.Clamp(m_CurrentPlayerHealth, 0, GetPlayerMaxHealth());
	        m_HudWindow.UpdateHealthMeter(m_CurrentPlayerHealth / GetPlayerMaxHealth());
    	}
    }
    
    /// <summary>
    /// Looked up lazily and cached; a failed lookup leaves the field null, so the next call tries
    /// again.
    /// </summary>
    private void GetHudWindow()
    {
    	m_HudWindow = WindowsManager.Instance.GetWindow(WindowID.ID.HUDWindow) as HUDWindow;
    }
    
	/// <summary>
	/// Runs only during the hit window. The lerp moves toward its target at m_BlinkingSpeed and is
	/// clamped to 0..1, and the target flips every m_PlayerInvincibilityBlinkingTime; with the
	/// defaults it toggles every 0.5 s for 2 s. When the window ends, the flag and lerp are reset,
	/// which lets PlayerHit take damage again.
	/// </summary>
	private void UpdatePlayerBlinking()
    {
        if(!m_PlayerHit)
            return;
        
        // lerp value between 0 and 1.
        if(m_CurrentBlinkLerp <= m_TargetBlinkLerp && m_CurrentBlinkLerp != 1)
        {
            m_CurrentBlinkLerp += Time.deltaTime * m_BlinkingSpeed;
        }
        else
        {
            m_CurrentBlinkLerp -= Time.deltaTime * m_BlinkingSpeed;
        }
        m_CurrentBlinkLerp = Mathf.Clamp(m_CurrentBlinkLerp, 0, 1);

        // reset if we reached the limit time
        if(Time.time - m_PlayerHitStartingTime >= m_PlayerInvincibilityTime)
        {
            m_PlayerHit = false;
            m_CurrentBlinkLerp = 0;
        }
        else if(Time.time - m_PlayerLastBlinkTime >= m_PlayerInvincibilityBlinkingTime)
        {
            m_PlayerLastBlinkTime = Time.time;
            m_TargetBlinkLerp = (m_TargetBlinkLerp == 1) ? 0f : 1f;
        }
        
        BlinkCharacter();
    }
    
    /// <summary>
    /// Sets the value through .material, which gives each renderer its own material instance.
    /// Renderers whose shared material lacks _Lerp are skipped.
    /// </summary>
    private void BlinkCharacter()
    {
    	for(int i = 0; i < m_MeshRenderers.Count; i++)
    	{
    		if(m_MeshRenderers[i] != null && m_MeshRenderers[i].sharedMaterial.HasProperty("_Lerp"))
    		{
    			m_MeshRenderers[i].material.SetFloat("_Lerp", m_CurrentBlinkLerp);
    		}
    	}
    }
    
    /// <summary>
    /// Per-frame aiming. While a drag inside bow range is active and throwing is allowed, a drag
    /// past the threshold draws the trajectory, sets the arc height and shows the bow; the drag is
    /// ended once aiming lasts m_MaxAimingTime. A shorter drag hides the bow. If throwing is not
    /// allowed, the empty sound plays once per drag when no arrows remain.
    /// </summary>
    private void UpdateArrowIntensityLine()
    {
    	if(!IsDead && InputManager.Instance.m_IsDraging && InputManager.Instance.IsDragWithinBowRange())
        {
        	if(CanThrowArrow())
        	{
	            Vector3 originToFirePosition = m_BowTransform.TransformPoint(m_BowTransform.localPosition + m_BowOffset);
	            // Both drag points are converted to world space; the line is drawn along the
	            // negated drag, matching the spawn direction in OnShootArrow.
	            Vector3 worldDragDirection = 
            			Camera.main.ScreenToWorldPoint(InputManager.Instance.m_CurrentDragPosition)
            				- Camera.main.ScreenToWorldPoint(InputManager.Instance.m_StartingDragPosition);
	            if(InputManager.Instance.IsDragLongerThanThreshold())
	            {
		            const int hitLayerMask = 1 << m_LAYER_PLATFORM;
		            // The cast distance is Screen.width in world units. With no platform hit, the
		            // line is drawn a fixed 20 units long.
		            RaycastHit2D hit = Physics2D.Raycast(originToFirePosition, -worldDragDirection, Screen.width, hitLayerMask);
		            if(hit.collider != null)
		            {
	    	        	m_ArrowTrajectory.UpdateLineRenderer(originToFirePosition, hit.point);
	            	}
	            	else
	            	{
	    	        	m_ArrowTrajectory.UpdateLineRenderer(originToFirePosition, originToFirePosition - 20f*worldDragDirection.normalized);
	            	}
	            	
	            	SetupBowHeight();
		            ShowBow(true);
		            
		            if(Time.unscaledTime - m_ShowBowStartingTime >= m_MaxAimingTime)
		            {
		            	InputManager.Instance.OnDragEnd();
		            }
		        }
	            else
	            {
	            	m_ArrowThrowAttempted = false;
	            	ShowBow(false);
	            }
        	}
        	else
	        {
	        	if(!m_ArrowThrowAttempted && GameplayManager.Instance.m_ArrowAmount <= 0)
	        	{
	        		m_ArrowThrowAttempted = true;
					AudioManager.Instance.Play(AudioID_Global.ba_arrow_empty);
	        	}
	        	ShowBow(false);
	    	}
        }
        else
        {
        	m_ArrowThrowAttempted = false;
            ShowBow(false);
        }
    }
    
    /// <summary>
    /// Maps the drag's angle from straight left to a -1..1 blend. Straight left gives 0, straight
    /// down gives 90° and 1, straight up gives -1. A rightward drag gives angles up to 180° and
    /// values up to 2, which the clamp brings back to ±1.
    /// </summary>
    private void SetupBowHeight()
    {
    	float angle = Vector3.Angle(Vector3.left, InputManager.Instance.m_CurrentDragPosition - InputManager.Instance.m_StartingDragPosition);
        float shootAngle = 0;
        if(angle != 0.0f)
        {
        	shootAngle = (angle / 90.0f);
        	if(InputManager.Instance.m_CurrentDragPosition.y > InputManager.Instance.m_StartingDragPosition.y)
        	{
        		shootAngle *= -1;
        	}
        }
        shootAngle = Mathf.Clamp(shootAngle, -1.0f, 1.0f);
        m_Animator.SetFloat("Arc_Height", shootAngle);
    }
    
    /// <summary>
    /// Showing plays the aim sounds, starts bow slow motion, lowers the pitch and records the start
    /// time only on the first call. Hiding resets the timer, stops the aim sound and slow motion,
    /// and restores the pitch only when the bow was shown. Animator and trajectory updates run on
    /// every call.
    /// </summary>
    private void ShowBow(bool show)
    {
        if(show)
        {
        	if(!m_IsBowShown)
        	{
        		AudioManager.Instance.Play(AudioID_Global.ba_aim_bow);
				AudioManager.Instance.Play(AudioID_Global.ui_arrow_mode);
        		
				SlowMoManager.Instance.StartSloMo(SlowMoManager.Instance.m_BowData);
				StartPitchBow(1, m_BowPitchEffect, SlowMoManager.Instance.m_BowData.m_IntroTime);
				
				m_ShowBowStartingTime = Time.unscaledTime;
        	}
            m_TargetBowIntensity = 1;
            m_IsBowShown = true;
            
            m_Animator.ResetTrigger("ThrowArrow");
            m_Animator.SetBool("Bow", true);
        }
        else
        {
            m_TargetBowIntensity = 0;
            // Intensity is zeroed at once on hide, so the bow snaps closed instead of easing down.
            m_CurrentBowIntensity = 0;
            
    		if(m_IsBowShown)
    		{
    			m_ShowBowStartingTime = float.MaxValue;
            	
                if(AudioManager.Instance.IsPlaying(AudioID_Global.ba_aim_bow))
                	AudioManager.Instance.Stop(AudioID_Global.ba_aim_bow);
                
    			m_IsBowShown = false;
    			
    			SlowMoManager.Instance.StopSloMo(false);
				StartPitchBow(m_BowPitchEffect, 1, SlowMoManager.Instance.m_BowData.m_OutroTime);
    		}
            
            m_Animator.SetBool("Bow", false);
            m_ArrowTrajectory.HideLineRenderer();
        }
    }
    
    #endregion
	
    /// <summary>
    /// Must run before any SetState. Jump, Air, Attack, FlyingAttack and both super attack states
    /// have no UPDATE callback, and the two super attack states share one enter and exit pair.
    /// </summary>
    private void InitStateMachine()
    {
        m_StateMachine.AddState((int)HeroState.Idle);
        m_StateMachine.AddState((int)HeroState.Run);
        m_StateMachine.AddState((int)HeroState.Jump);
        m_StateMachine.AddState((int)HeroState.Attack);
        m_StateMachine.AddState((int)HeroState.FlyingAttack);
        m_StateMachine.AddState((int)HeroState.SuperAttack);
        m_StateMachine.AddState((int)HeroState.FlyingSuperAttack);
        m_StateMachine.AddState((int)HeroState.Dead);
        m_StateMachine.AddState((int)HeroState.Air);
        
        m_StateMachine.AddCallback((int)HeroState.Idle, StateMachine.CallbackType.LOAD, OnIdleStateEnter);
        m_StateMachine.AddCallback((int)HeroState.Idle, StateMachine.CallbackType.UPDATE, OnIdleStateUpdate);
        m_StateMachine.AddCallback((int)HeroState.Idle, StateMachine.CallbackType.UNLOAD, OnIdleStateExit);
        
        m_StateMachine.AddCallback((int)HeroState.Run, StateMachine.CallbackType.LOAD, OnRunStateEnter);
        m_StateMachine.AddCallback((int)HeroState.Run, StateMachine.CallbackType.UPDATE, OnRunStateUpdate);
        m_StateMachine.AddCallback((int)HeroState.Run, StateMachine.CallbackType.UNLOAD, OnRunStateExit);
        
        m_StateMachine.AddCallback((int)HeroState.Jump, StateMachine.CallbackType.LOAD, OnJumpStateEnter);
        m_StateMachine.AddCallback((int)HeroState.Jump, StateMachine.CallbackType.UNLOAD, OnJumpStateExit);
        
        m_StateMachine.AddCallback((int)HeroState.Dead, StateMachine.CallbackType.LOAD, OnDeadStateEnter);
        m_StateMachine.AddCallback((int)HeroState.Dead, StateMachine.CallbackType.UPDATE, OnDeadStateUpdate);
        m_StateMachine.AddCallback((int)HeroState.Dead, StateMachine.CallbackType.UNLOAD, OnDeadStateExit);
        
        m_StateMachine.AddCallback((int)HeroState.Air, StateMachine.CallbackType.LOAD, OnAirStateEnter);
        m_StateMachine.AddCallback((int)HeroState.Air, StateMachine.CallbackType.UNLOAD, OnAirStateExit);
        
        m_StateMachine.AddCallback((int)HeroState.Attack, StateMachine.CallbackType.LOAD, OnAttackStateEnter);
        m_StateMachine.AddCallback((int)HeroState.Attack, StateMachine.CallbackType.UNLOAD, OnAttackStateExit);
        
        m_StateMachine.AddCallback((int)HeroState.FlyingAttack, StateMachine.CallbackType.LOAD, OnFlyingAttackStateEnter);
        m_StateMachine.AddCallback((int)HeroState.FlyingAttack, StateMachine.CallbackType.UNLOAD, OnFlyingAttackStateExit);
        
        m_StateMachine.AddCallback((int)HeroState.SuperAttack, StateMachine.CallbackType.LOAD, OnSuperAttackStateEnter);
        m_StateMachine.AddCallback((int)HeroState.SuperAttack, StateMachine.CallbackType.UNLOAD, OnSuperAttackStateExit);
        
        m_StateMachine.AddCallback((int)HeroState.FlyingSuperAttack, StateMachine.CallbackType.LOAD, OnSuperAttackStateEnter);
        m_StateMachine.AddCallback((int)HeroState.FlyingSuperAttack, StateMachine.CallbackType.UNLOAD, OnSuperAttackStateExit);
    }
    
    /// <summary>
    /// A jump is allowed only from Run or the ground Attack state, not from Idle, airborne, super
    /// attack or Dead states.
    /// </summary>
    private bool CanJump()
    {
        if(m_StateMachine.CurrentState == (int)HeroState.Run
        	|| m_StateMachine.CurrentState == (int)HeroState.Attack)
        	return true;
        else return false;
    }
    
    /// <summary>
    /// Starts one combo swing from m_ComboIndex (1..3). The animator trigger is "Attack" plus the
    /// index, such as "Attack2". Only the ground Attack state picks a slash asset and sound by
    /// matching HeroAttack.State values. A completed combo restarts at 1 first, and the last step
    /// picks a random ComboVariation of 0..2.
    /// </summary>
    private void TriggerAttack()
    {
    	m_CanAttack = false;
    	m_UseSpeedBurst = true;
    	
    	if(m_ComboHandler.m_ComboCompleted)
    	{
    		ResetCombo();
    	}
    	
    	if(m_ComboHandler.m_ComboIndex == Hero.m_MaxCombo)
		{
			int attackAnimationValue = UnityEngine.Random.Range(0, m_HurtAnimationAmountNeeded);
			m_Animator.SetFloat("ComboVariation", attackAnimationValue);
		}
		else
	    m_Animator.SetFloat("ComboVariation", 0);
        m_Animator.SetTrigger("Attack" + m_ComboHandler.m_ComboIndex );
        
        string slashFXName = string.Empty;
        
        if(m_StateMachine.CurrentState == (int)HeroState.Attack)
        {
            switch(m_ComboHandler.m_ComboIndex)
            {
                case (int)HeroAttack.State.punch01:
                    slashFXName = "fxSlashUp";
                    
                    AudioManager.Instance.Play(AudioID_Global.ba_slash01);
                    break;
                
                case (int)HeroAttack.State.punch02:
                    slashFXName = "fxSlashDown";
                    
                    AudioManager.Instance.Play(AudioID_Global.ba_slash02);
                    break;
                                
                case (int)HeroAttack.State.punch03:
                    slashFXName = "fxSlashMid";
                    
                    AudioManager.Instance.Play(AudioID_Global.ba_slash03);
                    break;
            }
        }
        FxManager.Instance.ShowFX(FxManager.FxType.fxSlash, m_SwordTransform.parent.transform, Vector3.zero, false, 0, slashFXName);
        
    	// Cleared for this swing so its first connect advances the combo and counts for score.
    	m_EnemyHitFromLastAttack = false;
    	m_EnemyHitForScoreCombo = false;
    	HideAllMeleeAttackZone();
    	m_ComboStep = m_ComboHandler.m_ComboIndex;
    	// Zone index is the combo index minus one, so step 3 activates element 2 after all zones
    	// were hidden.
    	m_MeleeAttackZone[m_ComboHandler.m_ComboIndex - 1].gameObject.SetActive(true);
    	
    	if(m_PlayerLastAttackTime == float.MaxValue)
    	{
    		m_PlayerLastAttackTime = Time.time;
    	}
    }
    
    /// <summary>
    /// Besides the handler's counter, clears the last-attack time and both hit flags.
    /// </summary>
    private void ResetCombo()
    {
        m_ComboHandler.ResetCombo();
        
        m_PlayerLastAttackTime = float.MaxValue;
    	m_EnemyHitFromLastAttack = false;
    	m_EnemyHitForScoreCombo = false;
    }
    
    private void HideAllMeleeAttackZone()
    {
		for(int i = 0; i < m_MaxCombo; i++)
			m_MeleeAttackZone[i].gameObject.SetActive(false);
    }
	
	#region States
	
	/// <summary>
	/// Plays the roar with a random ComboVariation of 0 or 1. It clears m_DeathSequenceStarted and
	/// m_RoaredDone, so the attack and bow guards stay false until OnRoarCompleted.
	/// </summary>
	public void StartRoar()
	{
		AudioManager.Instance.Play(AudioID_Global.ba_scream);
		
		if(!AudioManager.Instance.IsPlaying(AudioID_Global.mu_game))
		{
			AudioManager.Instance.Play(AudioID_Global.mu_game);
		}
		
		m_DeathSequenceStarted = false;
		m_RoaredDone = false;
		
		m_Animator.SetBool("Idle", false);
		int roarAnimationValue = UnityEngine.Random.Range(0, 2);
		m_Animator.SetFloat("ComboVariation", roarAnimationValue);
		m_Animator.SetTrigger("Roar");
	}
	
	/// <summary>
	/// Requires the meter at exactly 1, the powerup and input switch enabled, a finished roar, and
	/// no death in progress.
	/// </summary>
	public bool CanUseSuperAttack()
	{
		if(!IsDead && InputManager.Instance.m_ControlEnabler.m_SuperAttackActive && PowerupManager.Instance.IsUrumiActive && SuperAttackManager.Instance.SuperAttackMeterPercent == 1 && m_RoaredDone && m_Initialized && !m_DeathSequenceStarted)
			return true;
		else return false;
	}
	
	/// <summary>
	/// FlyingAttack is excluded, so taps are ignored during a dive.
	/// </summary>
	public bool CanAttack()
	{
		if(!IsDead && InputManager.Instance.m_ControlEnabler.m_AttackActive && m_StateMachine.CurrentState != (int)HeroState.SuperAttack && m_StateMachine.CurrentState != (int)HeroState.FlyingSuperAttack && m_StateMachine.CurrentState != (int)HeroState.FlyingAttack && m_RoaredDone && m_Initialized && !m_DeathSequenceStarted )
			return true;
		else return false;
	}
	
	/// <summary>
	/// In the tutorial a shot is allowed even with no arrows left.
	/// </summary>
	public bool CanThrowArrow()
	{
		if(!IsDead && InputManager.Instance.m_ControlEnabler.m_BowActive && PowerupManager.Instance.IsBowActive)
		{
			if(GameplayManager.Instance.m_ArrowAmount > 0 || GameplayManager.Instance.IsInTutorial())
			{
				if(m_StateMachine.CurrentState != (int)HeroState.SuperAttack && m_StateMachine.CurrentState != (int)HeroState.FlyingSuperAttack && m_RoaredDone && m_Initialized && !m_DeathSequenceStarted)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	//Animation CallBacks
	
	public void OnFootstep()
	{
		AudioManager.Instance.Play(AudioID_Global.ba_run);
	}
    
    /// <summary>
    /// Replaces only the x velocity and keeps the y that physics produced. In Attack with a burst,
    /// step 3 reads m_RunVelocityAttack[2]. FixedUpdate never calls this in Idle.
    /// </summary>
    private void MoveX()
    {
        Vector2 newVelocity = _rigidbody.velocity;
        switch(m_StateMachine.CurrentState)
        {
            case (int)HeroState.Jump:
            case (int)HeroState.Air:
                newVelocity.x = m_RunVelocityAir;
                break;
            case (int)HeroState.FlyingAttack:
                newVelocity.x = m_RunVelocityDrop;
                break;
            case (int)HeroState.Attack:
            	if(m_UseSpeedBurst)
	                newVelocity.x = m_RunVelocityAttack[m_ComboHandler.m_ComboIndex-1];
	            else
	                newVelocity.x = m_RunVelocityGround;
                break;
            default:
                newVelocity.x = m_RunVelocityGround;
                break;
        }
        _rigidbody.velocity = newVelocity;
    }
    
    #region idle state
	
    /// <summary>
    /// Freezes horizontal position as well as rotation; Run entry lifts the X freeze.
    /// </summary>
    private void OnIdleStateEnter()
    {
        _rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation |
            RigidbodyConstraints2D.FreezePositionX;
        
        m_Animator.SetBool("Idle", true);
        m_StartingTime = Time.time;
    }
    
    private void OnIdleStateUpdate()
    {
    }
    
    private void OnIdleStateExit()
    {
        m_Animator.SetBool("Idle", false);
    }
    
    #endregion
    
    #region run state
	
    private void OnRunStateEnter()
    {
        _rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        
        m_Animator.SetBool("Run", true);
    }
    
    private void OnRunStateExit()
    {
    }
    
    /// <summary>
    /// Each frame, checks the box under the feet against the platform layer and switches to Air if
    /// nothing overlaps. With the hero at y 2, the box spans y 0.4..1.6.
    /// </summary>
    private void OnRunStateUpdate()
    {
        Vector2 groundAreaBottomLeft = new Vector2(_transform.position.x - Hero.GroundDetectionHalfWidth, _transform.position.y - CharacterHeight - Hero.GroundDetectionHalfHeight);
        Vector2 groundAreaTopRight = new Vector2(_transform.position.x + Hero.GroundDetectionHalfWidth, _transform.position.y - CharacterHeight + Hero.GroundDetectionHalfHeight);
        Collider2D hit = Physics2D.OverlapArea(groundAreaBottomLeft, groundAreaTopRight, 1 << m_LAYER_PLATFORM);

        if(hit == null)
        {
            m_StateMachine.SetState((int)HeroState.Air);
        }
    }
    
    #endregion
    
    #region jump state
    
    /// <summary>
    /// Sets the upward velocity once, then requests Air from inside the enter callback, so Jump's
    /// exit clears the Jump flag right away. The jump effect is skipped while on a Shield collider.
    /// </summary>
    private void OnJumpStateEnter()
    {
    	AudioManager.Instance.Play(AudioID_Global.ba_jump);

        m_LastJumpStartingTime = Time.time;

		m_Animator.SetBool("Run", false);
		m_Animator.SetBool("Land", false);
        m_Animator.SetBool("Jump", true);
        
        Vector2 newVelocity = _rigidbody.velocity;
        newVelocity.y = m_JumpVelocity;
        _rigidbody.velocity = newVelocity;
        
        if(!m_IsOnSergeantShield)
        	FxManager.Instance.ShowFX(FxManager.FxType.fxJump, base.transform.parent.transform, m_FeetTransform.position, true);
        
        m_StateMachine.SetState((int)HeroState.Air);
    }
    
    private void OnJumpStateExit()
    {
        m_Animator.SetBool("Jump", false);
    }
    
    #endregion

    #region attack state
    
    /// <summary>
    /// Triggers a swing at the current combo index as soon as Attack is entered.
    /// </summary>
    private void OnAttackStateEnter()
    {
    	m_EnemyHitFromLastAttack = false;
    	
    	TriggerAttack();
    }
    
    /// <summary>
    /// A swing that never connected resets the combo and, through m_EnemyHitForScoreCombo, costs
    /// the score multiplier.
    /// </summary>
    private void OnAttackStateExit()
    {
    	if(!m_EnemyHitFromLastAttack)
    	{
    		m_ComboHandler.ResetCombo();
    	}
    	
    	HideAllMeleeAttackZone();
    	
    	if(!m_EnemyHitForScoreCombo)
    	{
			ScoreManager.Instance.LoseMultiplier(ScoreManager.LoseMultiplierEvent.HeroMiss);
		}
    }
    
    #endregion

    #region air state
    private void OnAirStateEnter()
    {
		m_Animator.SetBool("Run", false);
		m_Animator.SetBool("Fall", true);
    }
    
    private void OnAirStateExit()
    {
        m_Animator.SetBool("Fall", false);
    }
    #endregion

    #region flyingAttack state
    /// <summary>
    /// Starts the dive: applies the downward force once and keeps the drop zone active until exit.
    /// Landing on a platform in OnCollisionStay2D switches to Run, which runs this state's exit.
    /// </summary>
    private void OnFlyingAttackStateEnter()
    {
    	ChallengeManager.Instance.StartOneShotSuperAttack();
    	
    	m_EnemyHitFromLastAttack = false;
    	AudioManager.Instance.Play(AudioID_Global.ba_drop_attack);
        
        m_Animator.SetBool("DropAttack", true);
        FxManager.Instance.ShowFX(FxManager.FxType.fxSlash, m_SwordTransform.parent.transform, Vector3.zero, false, 0, "fxSlashDive");
        
    	m_EnemyHitFromLastAttack = false;
    	m_EnemyHitForScoreCombo = false;
        _rigidbody.AddForce(Vector2.down * m_DropAttackSpeed);
        
        m_DropAttackZone.gameObject.SetActive(true);
    }
    
    private void OnFlyingAttackStateExit()
    {
    	if(!m_EnemyHitFromLastAttack)
    	{
    		m_ComboHandler.ResetCombo();
    	}
    	
        m_Animator.SetBool("DropAttack", false);
        m_DropAttackZone.gameObject.SetActive(false);

    	if(!m_EnemyHitForScoreCombo)
    	{
			ScoreManager.Instance.LoseMultiplier(ScoreManager.LoseMultiplierEvent.HeroMiss);
		}
    }
    #endregion
    
    #region superAttack state
    /// <summary>
    /// Shared by both super attack variants. Both animators switch to unscaled time before
    /// Time.timeScale is set to 0, so the animation keeps playing while physics and FixedUpdate
    /// stop. ComboVariation and the weapon blend are 0 on the ground and 1 in the air, since
    /// IsGround is true here only for SuperAttack.
    /// </summary>
    private void OnSuperAttackStateEnter()
    {
        _rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation |
            RigidbodyConstraints2D.FreezePositionX;
        
		m_Animator.SetBool("Run", false);
		m_Animator.SetBool("Fall", false);
		m_Animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		m_UrumiAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;

		ChallengeManager.Instance.SuperAttackPerformed();
		ChallengeManager.Instance.StartOneShotSuperAttack();

        FxManager.Instance.ShowFX(FxManager.FxType.fxSlash, m_Animator.transform, Vector3.zero, false, 0, "fxSlashSpecial");
        
		float animVariation = 0;
		if(!IsGround)
			animVariation = 1;
		
        m_Animator.SetFloat("ComboVariation", animVariation);
        m_Animator.SetTrigger("SuperAttack");
        m_UrumiGO.SetActive(true);
        
        m_UrumiAnimator.SetFloat("Blend", animVariation);
        
        AudioManager.Instance.Play(AudioID_Global.ba_super_attack);
        
        string specialAssetName = string.Empty;
        if(OptionsManager.Instance.GoreActive)
        {
            specialAssetName = "fxSpecialBlood";
        }
        else
        {
            specialAssetName = "fxSpecialNoBlood";
        }
        
        FxManager.Instance.ShowFX(FxManager.FxType.fxSpecial, Camera.main.transform, new Vector3(0.0f, 0.0f, 0.0f), false, 0, specialAssetName);
        
        Time.timeScale = 0;
    }
    
    private void OnSuperAttackStateExit()
    {
        _rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;

		m_Animator.updateMode = AnimatorUpdateMode.Normal;
		m_UrumiAnimator.updateMode = AnimatorUpdateMode.Normal;
    }
    #endregion
    
    #region dead state
    /// <summary>
    /// Starts death. The countdown is 1 s when this method starts the death slow motion itself, and
    /// 0.33 s when slow motion was already active. Health is forced to 0 and shown; the death
    /// animation and the X freeze are applied only if the HUD window is found.
    /// </summary>
    private void OnDeadStateEnter()
    {
		ScoreManager.Instance.LoseMultiplier(
			ScoreManager.LoseMultiplierEvent.HeroDied );
    	
    	if(!SlowMoManager.Instance.IsActive)
    	{
    		SlowMoManager.Instance.StopSloMo(false);
            SlowMoManager.Instance.StartSloMo(SlowMoManager.Instance.m_DeathData);
            m_StartingTime = 1;
        }
        else
        {
            m_StartingTime = 0.33f;
        }
        
        ChallengeManager.Instance.PlayerHit();
		
		AudioManager.Instance.Play(AudioID_Global.ba_kneel);
        
        m_CurrentPlayerHealth = 0;
		
    	m_DeathSequenceStarted = true;
        m_IsDeathSequenceDone = false;
        
        if(m_HudWindow == null)
    		GetHudWindow();
    	
    	if(m_HudWindow != null)
    	{
	        m_HudWindow.UpdateHealthMeter(m_CurrentPlayerHealth / GetPlayerMaxHealth());
        	// Random.Range(0, 100) returns an int, and % 2.0f turns it into 0 or 1 for the blend.
        	m_Animator.SetFloat("DeathBlend",
				UnityEngine.Random.Range(0, 100) % 2.0f );

        	m_Animator.SetLayerWeight(1, 0f);
        	m_Animator.SetTrigger("Death");
        	
			_rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation |
				RigidbodyConstraints2D.FreezePositionX;
		}
    }
    
    /// <summary>
    /// Counts down in unscaled time in two phases. The first expiry shows the death overlay and
    /// rearms one second; the second ends slow motion, reports death to GameplayManager and revives
    /// into Idle. float.MaxValue keeps the timer from firing again.
    /// </summary>
    private void OnDeadStateUpdate()
    {
        m_StartingTime -= Time.unscaledDeltaTime;
        
        if(m_StartingTime <= 0)
        {
        	if(m_IsDeathSequenceDone)
        	{
	            SlowMoManager.Instance.StopSloMo(false);
	            
	            m_StartingTime = float.MaxValue;
	            
	            GameplayManager.Instance.PlayerDied();
	            OnRevived();
            }
            else
            {
                m_IsDeathSequenceDone = true;
                m_StartingTime = 1;
                OnDeathShowOverlay();
            }
        }
    }
    
    private void OnDeadStateExit()
    {
        _rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
    }
    #endregion
    #endregion
    
    /// <summary>
    /// Tracks contact with a collider tagged Shield; OnCollisionExit2D clears the flag.
    /// </summary>
    void OnCollisionEnter2D(Collision2D _Collision)
    {
    	if(_Collision.collider.tag == "Shield")
    		m_IsOnSergeantShield = true;
    }
    
    /// <summary>
    /// For platform contacts only. A hero flagged dead but not yet in Dead enters it on a mostly
    /// vertical contact. While upward velocity stays below 12, FlyingAttack, Jump or Air land into
    /// Run. With the 15 set at jump start, the landing check is skipped on the frames right after
    /// the jump.
    /// </summary>
    void OnCollisionStay2D(Collision2D _Collision)
    {
        int layerIdx = _Collision.gameObject.layer;
        switch(layerIdx)
        {
            case Hero.m_LAYER_PLATFORM:
                if(m_IsDead && m_StateMachine.CurrentState != (int)HeroState.Dead)
                {
                    ContactPoint2D[] contactArray = _Collision.contacts;
                    
                    for(int i = 0; i < contactArray.Length; i++)
                    {
                        // A normal whose vertical part exceeds its horizontal part counts as floor
                        // or ceiling, not wall.
                        if(Mathf.Abs(contactArray[i].normal.y) > Mathf.Abs(contactArray[i].normal.x))
                        {
                            m_StateMachine.SetState((int)HeroState.Dead);
                            break;
                        }
                    }
                }
            
                if(_rigidbody.velocity.y < 12)
                {
                    int currentState = m_StateMachine.CurrentState;

                    if(currentState == (int)HeroState.FlyingAttack
                    	|| currentState == (int)HeroState.Jump
						|| currentState == (int)HeroState.Air
					)
					{
						if (currentState == (int)HeroState.Air)
						{
							m_Animator.SetBool("Land", true);
						}
						m_StateMachine.SetState((int)HeroState.Run);
					}

                    if(m_StateMachine.CurrentState == (int)HeroState.Dead)
                    {
                        m_Animator.SetBool("Land", true);
                    }
                }
                break;
        }
    }
    
    void OnCollisionExit2D(Collision2D _Collision)
    {
    	if(_Collision.collider.tag == "Shield")
    		m_IsOnSergeantShield = false;
    }
    
    /// <summary>
    /// Stops any running pitch ramp before starting a new one. Both calls use the string name,
    /// because StopCoroutine by name only stops coroutines started by name.
    /// </summary>
    void StartPitchBow(float i_From, float i_To, float i_Time)
    {
        StopCoroutine("PitchBowCoroutine");
        
        PitchData data = new PitchData();
        data.m_FromPitch = i_From;
        data.m_ToPitch = i_To;
        data.m_TotalTime = i_Time;
        
        StartCoroutine("PitchBowCoroutine", data );
    }
    
    public class PitchData
    {
    	public float m_FromPitch;
        public float m_ToPitch;
        public float m_TotalTime;
    };
    
    /// <summary>
    /// Sets the music and enemy banks to the start pitch, lerps them over m_TotalTime unscaled
    /// seconds at each frame end, and ends exactly on the target. From 1 to 0.75 over 0.4 s, the
    /// pitch is 0.9375 at 0.1 s in. A total time of 0 or less skips the loop.
    /// </summary>
    IEnumerator PitchBowCoroutine(PitchData i_Data)
    {
        AudioManager.Instance.SetPitchBank(AudioBankID.Audio_Music, i_Data.m_FromPitch);
        AudioManager.Instance.SetPitchBank(AudioBankID.Audio_Enemy, i_Data.m_FromPitch);

        float time = i_Data.m_TotalTime;
        while(time > 0)
        {
            time -= Time.unscaledDeltaTime;
            float timeFactor = 1.0f - time/i_Data.m_TotalTime;
            float pitchFactor = Mathf.Lerp(i_Data.m_FromPitch, i_Data.m_ToPitch, timeFactor);

            AudioManager.Instance.SetPitchBank(AudioBankID.Audio_Music, pitchFactor);
            AudioManager.Instance.SetPitchBank(AudioBankID.Audio_Enemy, pitchFactor);

	        yield return new WaitForEndOfFrame();
	    }
	    
        AudioManager.Instance.SetPitchBank(AudioBankID.Audio_Music, i_Data.m_ToPitch);
        AudioManager.Instance.SetPitchBank(AudioBankID.Audio_Enemy, i_Data.m_ToPitch);
    }
    
    /// <summary>
    /// Counts consecutive hits. EnemyHit restarts the combo when 3 s or more have passed since the
    /// previous hit, then advances the index; going past the outer m_MaxCombo marks the combo
    /// completed and clamps the index back to 3. Hits at t=1, 2 and 3 give indices 2, 3, then 3
    /// with completion set. A later hit at t=7 restarts and gives 2.
    /// </summary>
    [System.Serializable]
    public class ComboHandler
    {
        public bool m_ComboCompleted = false;
        public int m_MinComboIndex = 1;
        public int m_MaxComboIndex = 3;
        public int m_ComboIndex = 1;
        private float m_LastHitTime = -float.MaxValue;

        public void EnemyHit()
        {
            if(Time.time - m_LastHitTime >= 3f)//The time between the last hit
            {
                ResetCombo();
            }
            m_LastHitTime = Time.time;

            ++m_ComboIndex;
            if(m_ComboIndex > m_MaxCombo)
            {
                m_ComboCompleted = true;
            }

            m_ComboIndex = Mathf.Clamp(m_ComboIndex , 1 , m_MaxCombo );
        }
        
        /// <summary>
        /// Applies the same three-second timeout without waiting for a hit.
        /// </summary>
        public void Update()
        {
            if(Time.time - m_LastHitTime >= 3f)//The time between the last hit
            {
                ResetCombo();
            }
        }

        /// <summary>
        /// Setting the last hit to float.MinValue makes the next EnemyHit see a huge gap and reset
        /// again before counting, which leaves the same starting values.
        /// </summary>
        public void ResetCombo()
        {
            m_LastHitTime = float.MinValue;
            m_ComboIndex = m_MinComboIndex;
            m_ComboCompleted = false;
        }
    }   
}
