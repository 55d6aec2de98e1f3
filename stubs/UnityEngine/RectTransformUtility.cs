// Stand-in for Unity's UnityEngine.RectTransformUtility (engine absent here): without a camera (an overlay canvas) world units are screen pixels.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint));
			return true;
		}
	}
}
