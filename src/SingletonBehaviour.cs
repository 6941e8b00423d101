using UnityEngine;

/// <summary>
/// A behaviour with one shared instance: the one set through _instance, else the active object of
/// type T.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	protected static T _instance;

	public static T instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
			}
			return _instance;
		}
	}
}
