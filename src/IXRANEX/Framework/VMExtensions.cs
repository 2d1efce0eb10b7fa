using UnityEngine;

namespace IXRANEX
{
    public static class VMGameObjectExtensions
    {
        /// <summary>
        /// Sets the object active or inactive when it exists and is not so already.
        /// </summary>
        public static void TrySetActive(this GameObject gameObject, bool value)
        {
            if (gameObject && gameObject.activeSelf != value)
            {
                gameObject.SetActive(value);
            }
        }
    }
}

namespace VM
{
    public static class VMVector2IntExtensions
    {
        public static float DistanceSquared(this Vector2Int a, Vector2Int b)
        {
            float x = a.x - b.x;
            float y = a.y - b.y;
            return x * x + y * y;
        }
    }
}

namespace VM.ExtensionMethods
{
    public static class VMGameObjectExtensionMethods
    {
        /// <summary>
        /// Moves the object under the parent, keeping its local place, as UI rows are moved.
        /// </summary>
        public static void SetParent(this GameObject gameObject, Transform parent)
        {
            gameObject.transform.SetParent(parent, false);
        }
    }
}
