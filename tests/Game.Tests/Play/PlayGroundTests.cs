/*
 * Checks how the ground is built from pooled platform pieces: laid ahead of the hero and recycled
 * behind. It covers a locked piece skipping a turn, nivelation steering the choice of piece, tier
 * changes with their Platform_12 piece and the clamping of difficulty. It also checks that rolling
 * the level back shifts everything by the same amount, that prop positions swap pooled props in
 * and out, and that the ground tint follows the game factor. Last reads the newest piece, the end
 * of m_PlatformList.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayGroundTests : PlayTest
	{
		/// <summary>
		/// Throws if m_PlatformList is empty, because the index would be -1.
		/// </summary>
		static global::Platform Last
		{
			get { return LevelManager.Instance.m_PlatformList[LevelManager.Instance.m_PlatformList.Count - 1]; }
		}

		[Fact]
		public void Platforms_SpawnAheadFromTheTiersPieces_AndRecycleBehind()
		{
			// Only pieces 15 and 16 are in play; after 14 s of running, the hero's x still lies
			// between 0 and 10.2.
			Run(false, 15, 16);
			Host.Seconds(14f);
			LevelManager level = LevelManager.Instance;
			float x = Hero._transform.position.x;
			Assert.InRange(x, 0f, 10.2f);
			// The first piece is gone by Unity's null check, and at least one block has been
			// passed.
			Assert.True(GameplayScene.FirstPlatform == null);
			Assert.True(level.mBlockPassed >= 1);
			foreach (global::Platform p in level.m_PlatformList)
				Assert.Matches("^Platform_1[56]", p.name);
			// The newest piece's far end lies 30 to 52 ahead of the hero. The oldest piece's end
			// lies anywhere from 40 ahead to 32 behind.
			Assert.InRange(Last._transform.position.x + Last.EndPoint.x - x, 30f, 52f);
			global::Platform oldest = level.m_PlatformList[0];
			Assert.InRange(x - (oldest._transform.position.x + oldest.EndPoint.x), -40f, 32f);
			// Each piece sits 20 after the one before it: previous x + 10 equals next x - 10,
			// checked to 3 decimals.
			for (int i = 1; i < level.m_PlatformList.Count; i++)
				Assert.Equal(level.m_PlatformList[i - 1]._transform.position.x + 10f, level.m_PlatformList[i]._transform.position.x - 10f, 3);
		}

		[Fact]
		public void ALockedPiece_SitsOutItsTurn_AndTheFallbackPiecesFillIn()
		{
			// With only piece 2, the first push lays Platform_02 and locks index 2. The next push
			// falls back to 15, 16 or 17 and releases the lock, and the third lays piece 2 again.
			Load(false, 2);
			LevelManager level = LevelManager.Instance;
			level.PushPlatform();
			Assert.StartsWith("Platform_02", Last.name);
			Assert.Equal(2, level.m_LockPlatform[0].m_PlatformIndex);
			level.PushPlatform();
			Assert.Matches("^Platform_1[567]", Last.name);
			Assert.DoesNotContain(level.m_LockPlatform, l => l.m_PlatformIndex == 2);
			level.PushPlatform();
			Assert.StartsWith("Platform_02", Last.name);
		}

		[Fact]
		public void Nivelation_PicksThePieceThatBringsTheHeightBack()
		{
			Load(false, 2, 5);
			foreach (string piece in new[] { "Platform_02", "Platform_05" })
			{
				GameObject go = PoolManager.Instance.GetObjectForType(piece, false);
				Host.Seconds(0.3f);
				PoolManager.Instance.PoolObject(go);
			}
			LevelManager level = LevelManager.Instance;
			// With a height total of +6, piece 5 is chosen and the total drops to 4, so piece 5
			// changes the total by -2. With -6, piece 2 is chosen instead.
			level.mTotalNivelation = 6f;
			level.PushPlatform();
			Assert.StartsWith("Platform_05", Last.name);
			Assert.Equal(4f, level.mTotalNivelation);
			level.mTotalNivelation = -6f;
			level.PushPlatform();
			Assert.StartsWith("Platform_02", Last.name);
		}

		[Fact]
		public void ATierChange_AddsTheTreasureRoom_AndChangeDifficultyClamps()
		{
			Load();
			LevelManager level = LevelManager.Instance;
			// With 4 blocks passed, removing a piece raises difficulty to 1, keeps the count at 4
			// and lays a Platform_12 piece.
			level.mBlockPassed = 4;
			level.RemovePlatform();
			Assert.Equal(1, level.mCurrentDifficulty);
			Assert.Equal(4, level.mBlockPassed);
			Assert.StartsWith("Platform_12", Last.name);
			// From 1, ChangeDifficulty(5) stops at 2 with 10 blocks passed, and
			// ChangeDifficulty(-9) stops at 0 with 0 blocks.
			level.ChangeDifficulty(5);
			Assert.Equal(2, level.mCurrentDifficulty);
			Assert.Equal(10, level.mBlockPassed);
			level.ChangeDifficulty(-9);
			Assert.Equal(0, level.mCurrentDifficulty);
			Assert.Equal(0, level.mBlockPassed);
		}

		[Fact]
		public void RollBackLevel_ShiftsTaggedObjectsPlatformsCameraAndEffects()
		{
			Run();
			Infantry enemy = Enemy<Infantry>("InfantryEnemy", 8f);
			GameObject fx = FxManager.Instance.ShowFX(FxManager.FxType.fxJump, Hero._transform.parent, new Vector3(3f, 0f, 0f), true);
			Transform cam = GameplayScene.MainCamera.transform;
			// The hero, the enemy, the effect, the camera, the shadow and the newest piece must
			// all move by exactly -10 in x.
			Transform[] moved = { Hero._transform, enemy.transform, fx.transform, cam, CameraManager.Instance.mShadow, Last._transform };
			float[] before = new float[moved.Length];
			for (int i = 0; i < moved.Length; i++)
				before[i] = moved[i].position.x;
			GameplayManager.Instance.RollBackLevel(10f);
			for (int i = 0; i < moved.Length; i++)
				Assert.Equal(before[i] - 10f, moved[i].position.x, 3);
		}

		[Fact]
		public void PropPositions_TakeAPropInPlaceOfTheirPlaceholder_GiveItBack_AndLowEndDevicesSkipTheirs()
		{
			Run();
			GameObject piece = PoolManager.Instance.GetObjectForType("Platform_01", false);
			// Platform_01 has two prop selectors and no ShowPlace left while active. Pooling it
			// parents the props to the pool manager. On a Low device, only one selector is found.
			PropsSelector[] props = piece.GetComponentsInChildren<PropsSelector>();
			Assert.Equal(2, props.Length);
			Assert.DoesNotContain(piece.GetComponentsInChildren<Transform>(), t => t.name == "ShowPlace");
			PoolManager.Instance.PoolObject(piece);
			Assert.All(props, p => Assert.Equal(PoolManager.Instance.transform, p.transform.parent));
			ApplicationManager.Instance.m_DeviceLevel = ApplicationManager.DeviceLevel.Low;
			piece = PoolManager.Instance.GetObjectForType("Platform_01", false);
			Assert.Single(piece.GetComponentsInChildren<PropsSelector>());
		}

		[Fact]
		public void TheLevelTint_FollowsTheGameFactor()
		{
			Run();
			// With the progression time set to 10 s, 5 s of play puts the game factor between 0.4
			// and 0.7.
			EnemyManager.Instance.m_Max.m_ProgressionTime = 10f;
			Host.Seconds(5f);
			Material ground = LevelManager.Instance.m_GroundMat;
			// The ground's green channel must match the tint gradient at that factor to one
			// decimal and stay below 0.9.
			Color expected = LevelManager.Instance.m_levelTint.Evaluate(EnemyManager.Instance.GetGameFactor());
			Assert.InRange(EnemyManager.Instance.GetGameFactor(), 0.4f, 0.7f);
			Assert.Equal(expected.g, ground.GetColor("_Color").g, 1);
			Assert.True(ground.GetColor("_Color").g < 0.9f);
		}
	}
}
