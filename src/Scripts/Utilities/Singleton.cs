using UnityEngine;

namespace Scripts.Utilities
{
    /// <summary>
    /// Base of the scene's single managers: Instance is the scene's object of T, looked up on first
    /// use and again once the cached one is destroyed.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }

                return instance;
            }
        }
    }
}
