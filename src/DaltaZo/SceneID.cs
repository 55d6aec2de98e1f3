/*
 * Numeric scene identifiers, kept as an enum nested in SceneID; the values are explicit and some
 * numbers are skipped, so cast by value instead of relying on order.
 */
namespace DaltaZo
{
	public class SceneID
	{
		public enum ID
		{
			/// <summary>
			/// Zero stands for no scene.
			/// </summary>
			None = 0,

			ApplicationLauncher = 1,
			Gameplay			= 2,
			Navigation			= 3,
			TestAchievementManager = 4,
			TestLocalizationManager = 6,
			TestPoolManager = 7,
			TestSaveGameManager = 8,
			TestWindowManager			= 9,
			UIWindows = 10,
			WindowTest = 11,
			TestMecanim = 12,
			TestDevice = 13,
			TestSpriteRenderer = 15,
			TestPurchaseManager = 16,
			GooglePlayDownloader = 18,
			TestUnityBundle = 19,
			testaudio = 20,
			ShakeCamera = 21,
			TestUnityBundleLoader = 22,
			test_Scene = 23,
			VideoViewer = 24,
			TestFXs = 25,
			LevelDesign = 26,
		};
	}
}
