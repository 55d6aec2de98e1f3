public class ShopManager
{
	/// <summary>
	/// The values index the shop icons and the "id_PowerUps_&lt;n&gt;" texts.
	/// </summary>
	public enum ShopItemType
	{
		Bow,
		Urumi,
		HealthPack,
		FireArrow,
		BoostSuperAttack,
	};
}
