using UnityEngine;

namespace TinyFrameWork
{
    public class GameUtility
    {
        /// <summary>
        /// Follows the path from the object first; otherwise the first descendant (depth first) under which the
        /// path is found. Inactive objects are found too.
        /// </summary>
        public static Transform FindDeepChild(GameObject parent, string path)
        {
            if (parent == null)
            {
                return null;
            }
            Transform found = parent.transform.Find(path);
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in parent.transform)
            {
                found = FindDeepChild(child.gameObject, path);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T FindDeepChild<T>(GameObject parent, string path) where T : Component
        {
            Transform found = FindDeepChild(parent, path);
            if (found != null)
            {
                return found.GetComponent<T>();
            }
            return null;
        }
    }
}
