using UnityEngine;

/// <summary>
/// Generic MonoBehaviour singleton kept through scene loads. Instance answers the live object; when
/// none exists yet (a tool or a test asking before any scene is built) it makes one on a new
/// GameObject, so MonoSingleton&lt;T&gt;.Instance and T.Instance are always the same object.
/// A second copy (e.g. the one placed in a scene after Instance made one) destroys itself.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject singletonObject = new GameObject(typeof(T).Name);
                    // AddComponent runs Awake, which registers the new component as the instance.
                    T component = singletonObject.AddComponent<T>();
                    if (instance == null)
                    {
                        instance = component;
                        DontDestroyOnLoad(singletonObject);
                    }
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = (T)this;
        DontDestroyOnLoad(this.gameObject);
        Init();
    }

    /// <summary>
    /// Called once, from Awake, on the object that becomes the instance.
    /// </summary>
    protected virtual void Init()
    {
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
