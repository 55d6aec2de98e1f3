/*
 * Keeps an orthographic camera trailing the hero: each physics step it casts a ray down from the
 * hero and eases toward a point offset from the hero's x and the ground's y. It places a shadow on
 * the hit point and notes when the hero is over a death pit. When ground is found again after a
 * pit, it reports a cliff jump. Awake must run first; Start needs the hero singleton and registers
 * Rollback with GameplayManager to shift the view back along x.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	private static CameraManager _instance;
	public static CameraManager Instance
	{
		get{ return _instance; }
	}

	private Camera		_camera;
	private Transform	_transform;

	public Transform	m_Target;

	public Vector3		mTargetCenterOffset = new Vector3(2.0f, 5.0f, 0.0f);
	public float		m_PanSpeed = 0.15f;
	public float		m_CameraMaxSpeed = 9.5f;

	public  Transform	mShadow;
	public Vector3		mShadowOffset;

	private bool		mShadowVisible = true;
	private bool		mOverDeathPit;

	private Vector3		mShadowNormal;
	private Vector3		mShadowPoint;

	private Vector3		mShadowOrientation;

	private Vector2		mLastPos = Vector2.zero;
	private	Vector2		mLastFrameMove = Vector2.zero;

	private	float		mPixelPerUnits = 100f;
	private float		mRetinaModifier = 1.0f;
	private	float		mMinSize = 7.68f;

	public Vector2 LastFrameMove
	{
		get{ return mLastFrameMove; }
	}

	private void Awake()
	{
		_instance = this;

		_transform = transform;
		_camera = GetComponent<Camera>();
	}

	void Start ()
	{
		m_Target = Singleton<Hero>.Instance._transform;

		mLastPos = (Vector2)_transform.position;

		FollowTarget(true);
		SetPixelPerfect();

		GameplayManager.Instance.AddCallback (new GameplayManager.Callback (Rollback));
	}

	private void FixedUpdate()
	{
		if (Time.timeScale > 0 && !GameplayManager.Instance.IsPause && !Singleton<Hero>.Instance.IsDead)
		{
			FollowTarget(false);
		}
	}

	private void OnDestroy()
	{
		if (GameplayManager.Instance != null)
			GameplayManager.Instance.RemoveCallback (new GameplayManager.Callback (Rollback));
	}

	private void SetPixelPerfect()
	{
		if (Screen.height > 768f)
			mRetinaModifier = 2f;
		else
			mRetinaModifier = 1f;
		
		// Example: a 1536-pixel-high screen gives 1536 / 100 / 2 = 7.68, and a 1080-pixel screen
		// gives 5.4, which is raised to the 7.68 floor below.
		float		mSetSize = Screen.height / mPixelPerUnits / mRetinaModifier;

		if (mSetSize < mMinSize)
			mSetSize = mMinSize;
		
		_camera.orthographicSize = mSetSize;
	}

	private void FollowTarget(bool bAbsolute)
	{	
		Vector3		mTargetPosition = _transform.position;

		mTargetPosition.x = (m_Target.position.x + mTargetCenterOffset.x);

		RaycastHit2D mhitResult = Physics2D.Raycast(Singleton<Hero>.Instance.transform.position, - Vector2.up, 20f, 1 << Hero.m_LAYER_PLATFORM | 1 << Hero.m_LAYER_DEATHPIT);

		if (mhitResult.collider != null)
		{
			mShadowPoint = mhitResult.point;
			mShadowNormal = mhitResult.normal;

			if (mhitResult.collider.gameObject.layer == Hero.m_LAYER_PLATFORM)
			{
				// Only the first platform hit after a pit reports the jump, since the flag is
				// cleared here.
				if (mOverDeathPit)
				{
					mOverDeathPit = false;
					Singleton<ChallengeManager>.Instance.JumpCliff ();
				}
			}
			else if (mhitResult.collider.gameObject.layer == Hero.m_LAYER_DEATHPIT)
			{
				if (!mOverDeathPit)
					mOverDeathPit = true;
			}
		}
		// With no hit, the result's point is zero, so the target height is the offset's y alone.
		mTargetPosition.y = (mhitResult.point.y + mTargetCenterOffset.y);

		if (!bAbsolute)
		{
			// At the default speed 0.15 and normal time scale, the camera closes 15% of the
			// remaining gap each fixed step.
			_transform.position = Vector3.Lerp(_transform.position, mTargetPosition, m_PanSpeed * Time.timeScale);
		}
		else
		{
			_transform.position = mTargetPosition;	
		}

		SetPlayerShadow (!mOverDeathPit);

		mLastFrameMove.x = (_transform.position.x - mLastPos.x);
		mLastFrameMove.y = (_transform.position.y - mLastPos.y);

		mLastPos = (Vector2)_transform.position;
	}

	public void Rollback(float mAmount)
	{
		 Vector3   mCurPosition = _transform.position;

		 mCurPosition.x -= mAmount;
		 // Moving the last position by the same amount keeps the rollback from showing up as
		 // movement in LastFrameMove.
		 mLastPos.x -= mAmount;

		_transform.position = mCurPosition;

		mCurPosition = mShadow.transform.position;
		mCurPosition.x -= mAmount;

		mShadow.transform.position = mCurPosition;
	}

	private void SetPlayerShadow(bool bPresent)
	{
		if (bPresent)
		{
			if (!mShadowVisible)
			{
				mShadowVisible = true;
				mShadow.gameObject.SetActive(true);
			}

			mShadow.position = mShadowPoint + mShadowOffset;

			mShadowOrientation = mShadow.localEulerAngles;
			// Tilts the shadow by the surface normal's x: a normal of (0.5, 0.87) gives -18
			// degrees.
			mShadowOrientation.z = mShadowNormal.x * -36;
			mShadow.localEulerAngles = mShadowOrientation;
		}
		else if (!bPresent && mShadowVisible)
		{
			mShadowVisible = false;
			mShadow.gameObject.SetActive(false);
		}
	}
}
