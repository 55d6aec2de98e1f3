/*
 * Covers chest generation on platforms, reward weighting, opening chests and the chest room in the
 * Gameplay scene. Tests take platforms and chests from PoolManager by name and read ChestManager's
 * private chance through Get, so they depend on both the pool names and the field name. A hit of
 * 20 with Hero.PlayerHit lowers health to 80, which leaves room for health rewards to show.
 */
using System.Linq;
using RenneVan;
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayChestTests : PlayTest
	{
		[Fact]
		public void TheChestChance_GrowsWithEachPlatformWithoutOne_AndDropsWhenOneIsPlaced()
		{
			Load();
			int placed = 0;
			// Each platform taken from the pool either holds a chest, which resets the chance to
			// 10, or raises the chance by 10 up to 80. For example, 10 becomes 20, and 80 stays at
			// 80.
			for (int i = 0; i < 20; i++)
			{
				float before = (float)Get(ChestManager.Instance, "m_CurrentChanceToGenerateAChest");
				global::Platform piece = PoolManager.Instance.GetObjectForType("Platform_01", false).GetComponent<global::Platform>();
				float after = (float)Get(ChestManager.Instance, "m_CurrentChanceToGenerateAChest");
				if (piece.DoesPlatformContainChest())
				{
					placed++;
					Assert.Equal(10f, after);
					Assert.StartsWith("ChestPosition", piece.GetComponentInChildren<Chest>().transform.parent.name);
				}
				else
					Assert.Equal(Mathf.Min(before + 10f, 80f), after);
				PoolManager.Instance.PoolObject(piece.gameObject);
			}
			// The band for the number of chests over 20 platforms is wide so that the check
			// tolerates randomness.
			Assert.InRange(placed, 2, 12);
		}

		[Fact]
		public void ARewardsTypeAndAmount_FollowTheirWeights()
		{
			Run();
			int[] counts = new int[3];
			for (int i = 0; i < 1000; i++)
				counts[(int)ChestManager.Instance.GetRandomType()]++;
			// With full stock, about half of 1000 rewards are arrows and few are health.
			Assert.InRange(counts[(int)Chest.RewardType.Arrow], 420, 550);
			Assert.InRange(counts[(int)Chest.RewardType.Health], 20, 80);
			// Fewer arrows and lost health shift the weights, so arrows drop and health rises.
			GameplayManager.Instance.m_ArrowAmount = 5;
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 20);
			counts = new int[3];
			for (int i = 0; i < 1000; i++)
				counts[(int)ChestManager.Instance.GetRandomType()]++;
			Assert.InRange(counts[(int)Chest.RewardType.Arrow], 60, 150);
			Assert.InRange(counts[(int)Chest.RewardType.Health], 130, 230);
			for (int i = 0; i < 50; i++)
				Assert.InRange(ChestManager.Instance.GetRandomAmount(Chest.RewardType.Arrow), 5, 9);
		}

		[Fact]
		public void OpeningAChest_GivesItsArrowsCoinsOrHealthOnce()
		{
			Run();
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 20);
			Chest.RewardType[] types = { Chest.RewardType.Arrow, Chest.RewardType.Coin, Chest.RewardType.Health };
			Chest[] chests = new Chest[3];
			for (int i = 0; i < 3; i++)
			{
				chests[i] = PoolManager.Instance.GetObjectForType("Chest", false).GetComponent<Chest>();
				chests[i].SetupChestInfo(new Chest.ChestInfo { m_Type = types[i], m_Amount = 7 });
				// The chests sit 3, 6 and 9 units ahead and hold 7 each, so arrows go from 50 to
				// 57, coins from 0 to 7 and health from 80 to 87.
				chests[i].transform.position = Hero._transform.position + new Vector3(3f + 3f * i, 0.5f, 0f);
			}
			Host.Seconds(1.2f);
			Assert.Equal(57, GameplayManager.Instance.m_ArrowAmount);
			Assert.Contains("OpenChest", HeroAnimator.FiredTriggers);
			Assert.Contains("Chest_OpenArrows", chests[0].GetComponentInChildren<Animator>().FiredTriggers);
			Assert.False(chests[0].GetComponent<BoxCollider2D>().enabled);
			Host.Seconds(2f);
			Assert.Equal(7, GameplayManager.Instance.m_GoldCollected);
			Assert.Equal(87f, Hero.CurrentPlayerHealth);
			// Another second changes nothing, so each chest pays out only once.
			Host.Seconds(1f);
			Assert.Equal(57, GameplayManager.Instance.m_ArrowAmount);
			Assert.Equal(7, GameplayManager.Instance.m_GoldCollected);
		}

		[Fact]
		public void AChestTakenAgain_GrantsTheRewardItsRandomInfoResolved()
		{
			Run();
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 20);
			Chest chest = PoolManager.Instance.GetObjectForType("Chest", false).GetComponent<Chest>();
			chest.SetupChestInfo(new Chest.ChestInfo());
			PoolManager.Instance.PoolObject(chest.gameObject);
			// The chest that was set up and pooled comes back as the same object.
			Assert.Same(chest, PoolManager.Instance.GetObjectForType("Chest", false).GetComponent<Chest>());
			Chest.ChestInfo info = new Chest.ChestInfo();
			chest.SetupChestInfo(info);
			GameplayManager game = GameplayManager.Instance;
			float before = game.m_GoldCollected + game.m_ArrowAmount + Hero.CurrentPlayerHealth;
			// Open turns the random type into a concrete one with an amount from 1 to 50, and
			// exactly that amount is added to the combined total of gold, arrows and health.
			chest.Open();
			Assert.NotEqual(Chest.RewardType.Random, info.m_Type);
			Assert.InRange(info.m_Amount, 1, 50);
			Assert.Equal(before + info.m_Amount, game.m_GoldCollected + game.m_ArrowAmount + Hero.CurrentPlayerHealth);
		}

		[Fact]
		public void AChestsIcon_ShowsItsRewardOnTheHud_AndIsPooledWhenTheChestIs()
		{
			Run();
			GameObject chest = PoolManager.Instance.GetObjectForType("Chest", false);
			chest.GetComponent<Chest>().SetupChestInfo(new Chest.ChestInfo { m_Type = Chest.RewardType.Coin, m_Amount = 7 });
			ChestReward icon = Assert.Single(Object.FindObjectsOfType<ChestReward>());
			// The icon sits under Windows_0 and shows the coin sprite. Pooling the chest also
			// pools the icon, which the pool then hands back.
			Assert.Equal("Windows_0", icon.transform.parent.name);
			Assert.Equal("CoinIcon", icon.GetComponentInChildren<UnityEngine.UI.Image>().sprite.name);
			PoolManager.Instance.PoolObject(chest);
			Host.Step();
			Assert.Same(icon.gameObject, PoolManager.Instance.GetObjectForType("ChestReward", true));
		}

		[Fact]
		public void TheChestRoom_PlaysItsMusicInside_AndTheGameMusicAfter()
		{
			Run(false, 12);
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 20);
			Assert.True(AudioManager.Instance.IsPlaying(AudioID_Global.mu_game));
			// Steps until the chest room's music starts, with 600 steps as the cap; the room holds
			// two chests.
			for (int i = 0; i < 600 && !AudioManager.Instance.IsPlaying(AudioID_Global.mu_chest); i++)
				Host.Step();
			Assert.True(AudioManager.Instance.IsPlaying(AudioID_Global.mu_chest));
			Assert.Equal(2, Object.FindObjectsOfType<Chest>().Length);
			for (int i = 0; i < 600 && AudioManager.Instance.IsPlaying(AudioID_Global.mu_chest); i++)
				Host.Step();
			// Leaving the room brings back the game music, and at least one reward has been
			// collected.
			Assert.True(AudioManager.Instance.IsPlaying(AudioID_Global.mu_game));
			Assert.True(GameplayManager.Instance.m_GoldCollected > 0 || GameplayManager.Instance.m_ArrowAmount > 50 || Hero.CurrentPlayerHealth > 80f);
		}
	}
}
