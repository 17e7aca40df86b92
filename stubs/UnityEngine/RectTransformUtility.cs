// Stand-in for UnityEngine.RectTransformUtility (Unity engine): screen space is world space here (an overlay canvas), so points map one to one.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out local);
            Rect r = rect.rect;
            return local.x >= r.xMin && local.x <= r.xMin + r.width && local.y >= r.yMin && local.y <= r.yMin + r.height;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 position = rect.position;
            localPoint = new Vector2(screenPoint.x - position.x, screenPoint.y - position.y);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }
    }
}
