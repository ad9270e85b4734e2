/*
 * Generic base that gives T one global instance. Awake registers each new component, and Instance
 * creates a GameObject with T and sends it Start when none exists.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	
	protected static T _Instance;
	
	public static T Instance {
		get {
			if(_Instance == null) {
				GameObject go = new GameObject(typeof(T).ToString());
				_Instance = go.AddComponent<T>();
				_Instance.SendMessage("Start");
			}
			return _Instance;
		}
	}
	
	public virtual void Awake() {
		_Instance = this as T;
	}
	
}
