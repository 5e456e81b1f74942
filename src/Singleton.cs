using UnityEngine;

/// <summary>
/// Base for a behaviour the scene holds one of; Instance finds it and keeps it until it is
/// destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T s_Instance;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<T>();
            }
            return s_Instance;
        }
    }
}
