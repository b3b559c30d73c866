/*
 * Generic helpers over Unity's object API: a typed scene lookup, prefab instantiation that returns
 * a component of the clone, and an upward search through parent transforms.
 */
using System;
using UnityEngine;

namespace Quamebex
{
    public static class tUnityUtility
    {
        public static T fFindObjectOfType<T>() where T : MonoBehaviour
        {
            return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
        }

        public static T fInstantiate<T>(UnityEngine.Object prefab) where T : MonoBehaviour
        {
            var prefabAsGameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
            return prefabAsGameObject.GetComponent<T>();
        }

        /// <summary>
        /// Starts at the parent, not this object itself, and recurses upward until a T is found,
        /// returning null once the root is passed.
        /// </summary>
        public static T fFindComponentInAncestry<T>(this GameObject gameObject) where T : MonoBehaviour
        {
            if(gameObject.transform.parent == null)
            {
                return null;
            }

            var tComponent = gameObject.transform.parent.GetComponent<T>();
            if(tComponent == null)
            {
                return gameObject.transform.parent.gameObject.fFindComponentInAncestry<T>();
            }
            return tComponent;
        }
    }
}
