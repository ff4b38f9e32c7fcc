/*
 * Gives one shared T, found in the scene or created on a new GameObject on first access.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	public static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
				
				if (_instance == null) {
					GameObject obj = new GameObject(typeof(T).Name);
					_instance = obj.AddComponent<T>();
				}
			}
			
			return _instance;
		}
	}

	public virtual void Awake() {
		// Later copies destroy their GameObject; the kept instance survives scene loads.
		if (_instance == null || _instance == this as T) {
			_instance = this as T;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
}
