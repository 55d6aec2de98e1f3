/*
 * Runs the hero through generated levels and checks the camera, the hero's ground shadow, the
 * foreground strip and how swipes are read. Run, State and Get come from PlayTest. Get reads
 * private fields by their names, so these tests depend on those names.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayCameraTests : PlayTest
	{
		[Fact]
		public void TheCamera_FollowsTheHero_PutsTheShadowOnTheGround_AndCountsACliffJump()
		{
			Run(false, 3);
			Transform cam = GameplayScene.MainCamera.transform, shadow = CameraManager.Instance.mShadow;
			Host.Seconds(2f);
			// After two seconds the camera leads the hero by 1 to 2.5 units at height 5, and the
			// shadow sits under the hero at y 0.05.
			Assert.InRange(cam.position.x - Hero._transform.position.x, 1f, 2.5f);
			Assert.Equal(5f, cam.position.y, 1);
			Assert.InRange(shadow.position.x - Hero._transform.position.x, -0.2f, 0.2f);
			Assert.Equal(0.05f, shadow.position.y, 3);
			bool hidden = false;
			for (int i = 0; i < 600 && !hidden; i++)
			{
				Vector3 p = Hero._transform.position;
				// The hero jumps whenever a death pit lies 2.6 units ahead. The shadow hides over
				// the pit, which ends the loop, and 600 steps is the cap.
				if (State() == "Run" && Physics2D.Raycast(new Vector2(p.x + 2.6f, 2f), Vector2.down, 8f, 1 << Hero.m_LAYER_DEATHPIT).collider != null)
					Host.SwipeUp();
				Host.Step();
				hidden = !shadow.gameObject.activeSelf;
			}
			Assert.True(hidden);
			Host.Seconds(1.5f);
			Assert.Equal("Run", State());
			Assert.True(shadow.gameObject.activeSelf);
			// The jump over the cliff is counted once in the challenge totals.
			Assert.Equal(1, ((Dictionary<string, int>)Get(ChallengeManager.Instance, "m_Totals"))["JumpCliff"]);
		}

		[Fact]
		public void TheForeground_SpawnsAlternatePiecesThatScroll_WithinItsHeightBuffer()
		{
			Run(false, 2);
			ForegroundManager fg = ForegroundManager.Instance;
			fg.m_Y_Axis_Buffer = 0.5f;
			fg.m_Y_Axis_PercentageMovement = 1f;
			Host.Seconds(3f);
			List<GameObject> pieces = (List<GameObject>)Get(fg, "m_ForegroundList");
			Assert.True(pieces.Count >= 1);
			Assert.All(pieces, p => Assert.StartsWith("Foreground_", p.name));
			Transform piece = pieces[0].transform;
			float x = piece.localPosition.x;
			Host.Seconds(1f);
			// In one second a piece moves left by 1.5 to 2.5 units.
			Assert.InRange(piece.localPosition.x - x, -2.5f, -1.5f);
			Host.Seconds(5f);
			// Neighbouring pieces never share a name, so the spawner alternates between pieces.
			for (int i = 1; i < pieces.Count; i++)
				Assert.NotEqual(pieces[i - 1].name, pieces[i].name);
			Assert.Equal(-6.5f, fg.transform.localPosition.y, 3);
		}

		[Fact]
		public void Swipes_AreToldApartByAngleAndLength()
		{
			Load();
			Own(ShopManager.ShopItemType.Urumi);
			Start();
			// A short 50 px drag up and a drag down both keep the hero running. A longer drag up
			// and to the left jumps. With a full meter, a long drag up and to the right still
			// jumps. A 160 px drag to the right keeps running, while a 200 px drag starts the
			// super attack.
			Host.Drag(new Vector2(640f, 300f), new Vector2(640f, 350f));
			Assert.Equal("Run", State());
			Host.Drag(new Vector2(640f, 300f), new Vector2(650f, 200f));
			Assert.Equal("Run", State());
			Host.Drag(new Vector2(640f, 300f), new Vector2(600f, 380f));
			Assert.Equal("Air", State());
			Host.Seconds(1.5f);
			SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.Fill);
			Host.Drag(new Vector2(640f, 300f), new Vector2(700f, 400f));
			Assert.Equal("Air", State());
			Host.Seconds(1.5f);
			Host.Drag(new Vector2(640f, 300f), new Vector2(800f, 340f));
			Assert.Equal("Run", State());
			Host.Drag(new Vector2(640f, 300f), new Vector2(840f, 340f));
			Assert.Equal("SuperAttack", State());
		}
	}
}
