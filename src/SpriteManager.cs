/*
 * Maps sprite kinds and chest reward kinds to three sprites set in the inspector; chest rewards go
 * through the SpriteType overload.
 */
using UnityEngine;

public class SpriteManager : Singleton<SpriteManager> 
{
	[SerializeField]
	Sprite m_Arrow;

	[SerializeField]
	Sprite m_Health;

	[SerializeField]
	Sprite m_Coin;

	public enum SpriteType
	{
		Arrow,
		Health,
		Coin
	}

	public Sprite GetSprite(SpriteType type)
	{
		switch(type)
		{
		case SpriteType.Arrow:
			return m_Arrow;

		case SpriteType.Coin:
			return m_Coin;

		case SpriteType.Health:
			return m_Health;

		default:
			return null;
		}
	}

	/// <summary>
	/// Only the Arrow, Coin and Health rewards have sprites; any other reward type returns null.
	/// </summary>
	public Sprite GetSprite( Chest.RewardType type )
	{
		switch( type )
		{
		case Chest.RewardType.Arrow:
			return GetSprite(SpriteType.Arrow);
			
		case Chest.RewardType.Coin:
			return GetSprite(SpriteType.Coin);
			
		case Chest.RewardType.Health:
			return GetSprite(SpriteType.Health);
			
		default:
			return null;
		}
	}
}
