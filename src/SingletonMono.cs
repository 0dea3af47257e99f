/*
 * Gives a MonoBehaviour type one shared instance: in Awake the first object claims it and later
 * duplicates destroy themselves, and Instance finds or creates one on demand.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	public bool isDontDestroy = true;
	private static object _lock = new object();
	private static T _instance;
	public static T Instance {
		get {
			lock (_lock) {
				if (_instance == null) {
					_instance = (T)FindObjectOfType(typeof(T));
					// With duplicates present, it logs and returns whichever one FindObjectOfType
					// found.
					if (FindObjectsOfType(typeof(T)).Length > 1)
					{
						DebugTools.Log("[Singleton] Something went really wrong  - there should never be more than 1 singleton! Reopening the scene might fix it.");
						return _instance;
					}
					if (_instance == null) {
						// AddComponent runs Awake while _instance is still null, so the new object
						// claims itself and, since isDontDestroy defaults to true, survives scene
						// loads.
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = "(singleton) " + typeof(T);
						DebugTools.Log("[Singleton] An instance of " + typeof(T) +
							" is needed in the scene, so '" + singleton +
							"' was created with DontDestroyOnLoad.");
					} else {
						DebugTools.Log("[Singleton] Using instance already created: " +
							_instance.gameObject.name);
					}
				}
				return _instance;
			}
		}
		set {
			_instance = value;
		}
	}

	protected virtual void Awake()
	{
		if (_instance == null) {
			_instance = GetComponent<T>();
		} else {
			if (this != _instance) {
				Destroy(gameObject);
			}
			return;
		}
		if (isDontDestroy) {
			DontDestroyOnLoad(gameObject);
		}
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnEnable()
	{ }
	protected virtual void OnDisable()
	{ }
}
