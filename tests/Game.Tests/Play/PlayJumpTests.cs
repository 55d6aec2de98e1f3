/*
 * Follows a jump. A swipe up puts the hero in Air with upward speed above 10. A tap within 0.8 of
 * a soldat turns this into a downward flying attack, and within a second the soldat is dead and
 * the hero runs again at ground level.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayJumpTests : PlayTest
	{
		[Fact]
		public void ASwipeUpJumps_ATapInTheAirDropsOnAnEnemy_AndLandingRunsAgain()
		{
			Run();
			Soldat soldat = Enemy<Soldat>("SoldatEnemy", 4.5f);
			Host.SwipeUp();
			Assert.Equal("Air", State());
			Assert.True(HeroAnimator.GetBool("Fall"));
			Assert.True(Hero.GetComponent<Rigidbody2D>().velocity.y > 10f);
			// Steps at most 60 frames until the soldat is within 0.8 ahead.
			for (int i = 0; i < 60 && soldat.transform.position.x - Hero._transform.position.x > 0.8f; i++)
				Host.Step();
			Host.Tap();
			Assert.Equal("FlyingAttack", State());
			Assert.True(Hero.GetComponent<Rigidbody2D>().velocity.y < -5f);
			Host.Seconds(1f);
			Assert.True(soldat.IsDead);
			Assert.Equal("Run", State());
			Assert.InRange(Hero._transform.position.y, -0.05f, 0.05f);
		}
	}
}
