/*
 * Property attribute that keeps an enum type and integer offset as given.
 */
using System;
using UnityEngine;

public class FollowEnumAttribute : PropertyAttribute
{
	public Type m_Enum;
	public int m_Add;
	
	public FollowEnumAttribute(Type i_Enum, int i_Add = 0)
	{
		m_Enum = i_Enum;
		m_Add = i_Add;
	}
}
