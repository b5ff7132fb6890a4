using UnityEngine;

/// <summary>
/// 普通单例
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;
    private static readonly object locker = new object();

    public static T Instance
    {
        get
        {
            lock (locker)
            {
                return instance ??= new T();
            }
        }
    }
}

/// <summary>
/// MonoBehaviour 单例, 首次访问时挂在同名的 GameObject 上
/// </summary>
public class MBSingleton<T> : MonoBehaviour where T : MBSingleton<T>, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null || !instance)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
