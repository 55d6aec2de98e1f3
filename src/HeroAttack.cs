public class HeroAttack
{
	/// <summary>
	/// The hero's melee combo steps: ComboStep runs 1..3.
	/// </summary>
	public enum State
	{
		punch01 = 1,
		punch02,
		punch03,
	};
}
