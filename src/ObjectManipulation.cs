/*
 * Moves, rotates or scales the object's local transform toward random targets. On Awake, and again
 * on PoolOnStart, each Manipulation captures the current local pose and snaps at once to a first
 * random target. Each frame, looping manipulations draw a new target every m_Time seconds and ease
 * toward it at m_Speed. All manipulations in the list act on the same transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectManipulation : MonoBehaviour
{
	[System.Serializable]
	public class Manipulation
	{
		/// <summary>
		/// Bit flags: each set bit selects an axis, so XZ_Axis is 5 and covers X and Z.
		/// </summary>
		public enum Axis
		{
			X_Axis = 1 << 0,
			Y_Axis = 1 << 1,
			Z_Axis = 1 << 2,
			XY_Axis = X_Axis | Y_Axis,
			XZ_Axis = X_Axis | Z_Axis,
			YZ_Axis = Y_Axis | Z_Axis,
			XYZ_Axis = X_Axis | Y_Axis | Z_Axis
		}
		public enum Type
		{
			None = -1,
			Position = 0,
			Rotation = 1,
			Scale = 2
		}

		public Type m_Type;
		public Axis m_Axis = Axis.XYZ_Axis;
		public bool m_Loop = false;
		public bool m_Sway = false;
		public Vector2 m_Range1 = Vector2.zero;
		public Vector2 m_Range2 = Vector2.zero;
		public float m_Time = 0.0f;
		public float m_Speed = 0.0f;

		/// <summary>
		/// Time of the last target draw; it stays 0 when m_Loop is off.
		/// </summary>
		private float m_Timer = 0;
		private Vector2 m_TempRange = Vector2.zero;
		/// <summary>
		/// Picks m_Range1 when true and m_Range2 when false; it flips after each draw only when
		/// m_Sway is set, giving Range1, Range2, Range1 and so on.
		/// </summary>
		private bool m_FirstRange = true;
		private Vector3 m_RandomVector = Vector3.zero;
		private Vector3 m_InitialPosition = Vector3.zero;
		private Quaternion m_InitialRotation;
		private Transform m_Object = null;
	
		public void Init(Transform i_Object)
		{
			m_Object = i_Object;
			m_InitialPosition = m_Object.localPosition;
			m_InitialRotation = m_Object.localRotation;
			if(m_Loop)
			{
				m_Timer = Time.time;
			}
			RandomVector();
			switch(m_Type)		
			{		
				case Type.Position:
					m_Object.localPosition = m_InitialPosition + m_RandomVector;
					break;		
				case Type.Rotation:
					m_Object.localRotation = m_InitialRotation * Quaternion.Euler(m_RandomVector);
					break;
				// Scale is set outright, not relative to the object's initial scale.
				case Type.Scale:
					m_Object.localScale = m_RandomVector;
					break;
			}
		}
	
		public void Update()
		{
			// With m_Time at 0, a new target is drawn every frame.
			if(Time.time - m_Timer >= m_Time)
			{
				RandomVector();
				m_Timer = Time.time;
			}
			switch(m_Type)
			{
				case Type.Position:
					// The blend factor is m_Speed times deltaTime, so a speed of 2 at 60 fps moves
					// about 3% of the remaining gap each frame and eases toward the target.
					m_Object.localPosition = Vector3.Lerp(m_Object.localPosition, m_InitialPosition + m_RandomVector, m_Speed * Time.deltaTime);
					break;
				case Type.Rotation:
					m_Object.localRotation = Quaternion.Lerp(m_Object.localRotation, m_InitialRotation * Quaternion.Euler(m_RandomVector), m_Speed * Time.deltaTime);
					break;
				case Type.Scale:
					m_Object.localScale = Vector3.Lerp(m_Object.localScale, m_RandomVector, m_Speed * Time.deltaTime);
					break;
			}
		}
		
		private void RandomVector()
		{
			if(m_Type == Type.Position || m_Type == Type.Rotation)
			{
				m_TempRange = m_FirstRange ? m_Range1 : m_Range2;
				if(m_Sway)
				{
					m_FirstRange = !m_FirstRange;
				}
				// Each selected axis draws its own value; unselected axes stay 0, which means no
				// offset or turn.
				float __X = 0.0f;
				float __Y = 0.0f;
				float __Z = 0.0f;
				
				if((m_Axis & Axis.X_Axis) == Axis.X_Axis)
				{
					__X = Random.Range(m_TempRange.x, m_TempRange.y);
				}
				if((m_Axis & Axis.Y_Axis) == Axis.Y_Axis)
				{
					__Y = Random.Range(m_TempRange.x, m_TempRange.y);
				}
				if((m_Axis & Axis.Z_Axis) == Axis.Z_Axis)
				{
					__Z = Random.Range(m_TempRange.x, m_TempRange.y);
				}
				m_RandomVector.x = __X;
				m_RandomVector.y = __Y;
				m_RandomVector.z = __Z;
			}
			else
			{
				m_TempRange = m_FirstRange ? m_Range1 : m_Range2;
				if(m_Sway)
				{
					m_FirstRange = !m_FirstRange;
				}
				// One value is shared by every selected axis so scaling stays uniform; unselected
				// axes keep 1.
				m_RandomVector = Vector3.one;
				float __Value = Random.Range(m_TempRange.x, m_TempRange.y);
				if((m_Axis & Axis.X_Axis) == Axis.X_Axis)
				{
					m_RandomVector.x = __Value;
				}
				if((m_Axis & Axis.Y_Axis) == Axis.Y_Axis)
				{
					m_RandomVector.y = __Value;
				}
				if((m_Axis & Axis.Z_Axis) == Axis.Z_Axis)
				{
					m_RandomVector.z = __Value;
				}
			}
		}
	}

	public List<Manipulation> m_Manipulations = new List<Manipulation>();
	private Transform m_Transform = null;

	void Awake()
	{
		m_Transform = transform;
		foreach(Manipulation m in m_Manipulations)
		{
			m.Init(m_Transform);
		}
	}
	
	/// <summary>
	/// Captures the current local pose again as the new base before snapping.
	/// </summary>
	void PoolOnStart()
	{
		foreach(Manipulation m in m_Manipulations)
		{
			m.Init(m_Transform);
		}
	}
	
	void Update()
	{
		foreach(Manipulation m in m_Manipulations)
		{
			// Non-looping manipulations keep only the placement made by Init.
			if(m.m_Loop)
			{
				m.Update();
			}
		}
	}
}
