using UnityEngine;

/// <summary>
/// Phải dùng UISingleton vì component cần khai cũng là MonoBehaviour
/// </summary>
/// <typeparam name="T">Tên class phải gọi class Singleton</typeparam>
public class UISingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (!IsInstanceValid())
            {
                // Falls back to a scene search when nothing is registered. The result is still
                // null if no such object exists.
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }

    public static bool IsInstanceValid()
    {
        return instance != null;
    }

    private void Awake()
    {
        // The first Awake wins. Later copies stay alive but are not registered.
        if (instance == null)
            instance = this as T;
    }

    private void OnDestroy()
    {
        // Only the registered instance clears the field, so destroying a duplicate leaves it
        // intact.
        if (instance == this as T)
        {
            instance = null;
        }
    }
}
