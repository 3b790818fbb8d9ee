using UnityEngine;

namespace Rto
{
    public static class ZSingleton<T> where T : MonoBehaviour, new()
    {
        /// <summary>
        /// Static per T: one manager outlives every Scene.Build and serves all tests.
        /// </summary>
        private static T s_instance;

        /// The manager, made on a GameObject of its own the first time it is asked for.
        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_instance;
            }
        }
    }
}
