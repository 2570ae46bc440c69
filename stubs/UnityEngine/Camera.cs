// Stand-in for UnityEngine (Unity engine): Camera with a fixed top-down projection, Screen, Cursor, Application, Gizmos. Plain replacement so the game's code runs.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Looks straight down: screen x = (world.x - cam.x) * pixelsPerUnit + Screen.width / 2,
    /// screen y = (world.z - cam.z) * pixelsPerUnit + Screen.height / 2, screen z = cam.y - world.y (depth).
    /// </summary>
    public class Camera : Behaviour
    {
        public float pixelsPerUnit = 40f;

        public static Camera main => Object.FindObjectsOfType<Camera>()
            .FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var cam = transform.position;
            return new Vector3((position.x - cam.x) * pixelsPerUnit + Screen.width / 2f,
                (position.z - cam.z) * pixelsPerUnit + Screen.height / 2f, cam.y - position.y);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var cam = transform.position;
            return new Ray(new Vector3((position.x - Screen.width / 2f) / pixelsPerUnit + cam.x, cam.y,
                (position.y - Screen.height / 2f) / pixelsPerUnit + cam.z), Vector3.down);
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class RectTransformUtility
    {
        /// <summary>UI positions are screen pixels here, so the local point is the screen point in the rect's frame.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        public static bool isPlaying = true;
    }

    /// <summary>Editor drawing: a console shows none of it.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
