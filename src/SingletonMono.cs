using UnityEngine;

/// <summary>
/// Instance is the live T in the scene, else a new GameObject named after T holding a new T.
/// It doesn't rely on Awake, which a manager may declare for itself.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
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
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
