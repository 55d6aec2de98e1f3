/*
 * Describes one pooled ground segment. On Awake it finds its path and terrain, builds the terrain
 * when none was assigned, and measures the path's horizontal ends, height change and mean height.
 * A quarter second later it registers its height change with NivelationManager under a two-digit
 * index read from its name. PoolOnStart and PoolOnDestroy fill and empty its chests, props and
 * tutorial triggers as the pool reuses it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Platform : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_ChestPosition;

	[SerializeField]
	private PropsLoader[] m_PropPosition;

	[SerializeField]
	private BoxCollider2D[] m_TutoTrigger;

	[HideInInspector]
	public Ferr2D_Path _GroundPath;
	[HideInInspector]
	public Ferr2DT_PathTerrain _GroundTerrain;
	[HideInInspector]
	public Transform _transform;

	public Vector2 StartPoint;
	public Vector2 EndPoint;
	public float MiddleGround;

	public float Nivelation;

	[HideInInspector]
	public int mIndex;

	public int mTimeOut = 1;

	private List<Chest> m_Chest = new List<Chest>();

	private void Awake()
	{
		_transform = transform;

		if (_GroundPath == null)
		{
			_GroundPath = GetComponentInChildren<Ferr2D_Path>();
		}

		//Generate collider for platform if it doesn't have one.
		if (_GroundTerrain == null)
		{
			_GroundTerrain = GetComponentInChildren<Ferr2DT_PathTerrain>();
			_GroundTerrain.Build(false);
		}

		GetBounds ();

		Invoke("RegisterNivelation", 0.25f);
	}

	private void GetBounds()
	{
		// The seeds sit at ±1000, so any vertex inside that range replaces them; an empty path
		// leaves them and makes MiddleGround NaN.
		StartPoint = new Vector2 (1000, 0);
		EndPoint = new Vector2 (-1000, 0);

		float	mCurY = 0;

		for (int i = 0; i < _GroundPath.pathVerts.Count; i++)
		{
			if (StartPoint.x > _GroundPath.pathVerts [i].x)
				StartPoint = _GroundPath.pathVerts [i];
			if (EndPoint.x < _GroundPath.pathVerts [i].x)
				EndPoint = _GroundPath.pathVerts [i];

			mCurY += _GroundPath.pathVerts [i].y;	
		}

		// Example: ends at (-5, 1) and (5, 3) give a height change of 2.
		Nivelation = EndPoint.y - StartPoint.y;
		MiddleGround = mCurY / _GroundPath.pathVerts.Count;
	}

	private void RegisterNivelation()
	{
		if(name.Contains(Singleton<NivelationManager>.Instance.m_PlatformName))
		{
			// Reads the two characters right after the manager's name prefix; a name too short for
			// them makes Substring throw.
			string		mAux = name.Substring(Singleton<NivelationManager>.Instance.m_PlatformName.Length, 2);
			int			mIndex = 0;

			if(int.TryParse(mAux, out mIndex))
			{
				Singleton<NivelationManager>.Instance.AddNivelation(mIndex, Nivelation);
			}
			// When parsing fails, TryParse leaves 0, so the index becomes 0 without any
			// registration.
			this.mIndex = (mIndex);
		}
	}

	public void PoolOnStart()
	{
		if (m_ChestPosition.Length > 0)
		{
			Singleton<ChestManager>.Instance.CheckToGenerateChest(this);
		}

		for(int i = 0; i < m_PropPosition.Length; ++i)
		{
			if(m_PropPosition[i] != null)
			{
				m_PropPosition[i].SetRandomProps();
			}
		}

		for (int i = 0; i < m_TutoTrigger.Length; i++)
		{
			if (m_TutoTrigger [i] != null)
				m_TutoTrigger[i].enabled = true;
		}
	}

	public void PoolOnDestroy()
	{
		for (int i = 0; i < m_Chest.Count; i++)
		{
			if (m_Chest [i] != null)
			{
				Singleton<PoolManager>.Instance.PoolObject (m_Chest [i].gameObject);
			}
		}

		for(int i = 0; i < m_PropPosition.Length; ++i)
		{
			if(m_PropPosition[i] != null)
			{
				m_PropPosition[i].RemoveRandomProps();
			}
		}

		// Chests go back to the pool above before the list is emptied, so the next reuse starts
		// with none.
		if (m_Chest != null)
			m_Chest.Clear();
	}

	public bool DoesPlatformContainChest()
	{
		if (m_Chest != null && m_Chest.Count > 0)
			return true;

		// Chests parented under the platform count even when they are not in the list.
		Chest[] mChestContained = gameObject.GetComponentsInChildren<Chest>();
		if (mChestContained != null && mChestContained.Length > 0)
			return true;
			
		return false;
	}

	public void GenerateChest(Chest chest)
	{
		if(chest == null)
			return;

		if (m_Chest != null)
			m_Chest.Add(chest);

		// Picks one of the anchor slots at random; the upper bound is excluded.
		int		mPos = Random.Range(0, m_ChestPosition.Length);

		Transform mTransform = chest.gameObject.transform;
		if (m_ChestPosition[mPos] != null)
		{
			mTransform.SetParent (m_ChestPosition [mPos].transform);
			mTransform.localScale = Vector3.one;
			mTransform.localRotation = Quaternion.identity;
			mTransform.localPosition = Vector3.zero;
		} else {
			
		}
	}
}

public class AchievementTypeID
{
	public enum ID
	{
		NONE,
		Type_01 = 2,
		Type_02
	};
}
