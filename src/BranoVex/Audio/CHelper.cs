using UnityEngine;

namespace BranoVex.Audio
{
    public static class CHelper
    {
        public static T AddChild<T>(GameObject parent) where T : Component
        {
            GameObject child = new GameObject(typeof(T).Name);
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }
    }
}
