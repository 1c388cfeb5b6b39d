/*
 * Two ways to keep one shared component per type T. SingletonMono finds an existing component, or
 * creates a named GameObject that holds one and persists across scenes. ManualSingletonMono never
 * creates anything. It registers the first instance to wake and clears the field when that
 * instance is destroyed.
 */
using UnityEngine;

namespace SeltaDor.RestfulClient
{
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        //enforce singleton pattern
        private static T singleton   = null;//instance of class T
        private static object lockObj   = new object();
        private static bool isDestroying    = false;

        public static bool IsInstanceValid()
        {
            return singleton != null;
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added, so the object gets named
        /// after T.
        /// </summary>
        void Reset()
        {
            this.gameObject.name    = typeof(T).Name;
        }

        public static T Instance
        {
            get
            {
                // Once any instance has been destroyed, Instance returns null for the rest of the
                // run instead of recreating one.
                if(isDestroying) return null;
                
                lock(lockObj)
                {
                    if (singleton == null)
                    {
                        singleton   = (T)FindObjectOfType(typeof(T));
                        // If any T exists in the scene, the one found above is returned.
                        if (FindObjectsOfType(typeof(T)).Length > 0)
                        {
                            return SingletonMono<T>.singleton;
                        }

                        //nothing exists, create new
                        if (singleton == null)
                        {
                            // Reached only when no T exists. The new object is named "[@" plus the
                            // name of T plus "]", and it is kept across scene loads.
                            singleton   = new GameObject{name=("[@" + typeof(T).Name + "]")}.AddComponent<T>();
                            DontDestroyOnLoad(singleton);
                        }
                    }
                    return singleton;
                }   
            }
        }

        protected virtual void OnDestroy()
        {
            isDestroying    = true;
        }
    }//end SingletonMonoBehaviour

    public class ManualSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T instance;

        public static T Instance
        {
            get
            {
                if(instance == null)
                {
                    instance    = (T)GameObject.FindObjectOfType(typeof(T));
                }
                return instance;
            }
        }

        public static bool IsInstanceValid()
        {
            return instance != null;
        }

        protected void Awake()
        {
            // Only the first instance to wake registers; later ones leave the field as it is.
            if (instance == null)
                instance    = (T)(object)this;
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the field, so destroying an extra copy leaves it
            // in place.
            if(instance == this)
                instance    = null;
        }
    }
}
