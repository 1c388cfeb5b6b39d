/*
 * Gives one lazily created, shared instance of T, made with its parameterless constructor when
 * Instance is first read while the field is null.
 */
using System;

namespace SeltaDor.RestfulClient
{
    public abstract class Singleton<T> where T : new()
    {
        protected static T instance = default(T);

        protected Singleton()
        {
        }
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = default(T) != null ? default(T) : Activator.CreateInstance<T>();
                }
                return (instance);
            }
        }
    }
}
