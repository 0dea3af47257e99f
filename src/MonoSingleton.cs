/*
 * Gives each derived component one static instance. Awake stores the component itself, and if
 * nothing is stored yet, the Instance getter creates a new GameObject and adds the component to
 * it.
 */
using UnityEngine;

/// <summary>
/// MonoSingleton
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
    private static T _Instance;

    /// <summary>
    /// 初始化单例
    /// </summary>
    private void _InitSington() {
        _Instance = this as T;
    }

    void Awake() {
        _InitSington();
    }

    protected virtual void Update() {
    }

    /// <summary>
    /// 单例对象
    /// </summary>
    public static T Instance {
        get {
            if (_Instance == null) {
                GameObject _mono = new GameObject("Instance of ");
                _Instance = _mono.AddComponent<T>();
            }
            return _Instance;
        }
    }
}
