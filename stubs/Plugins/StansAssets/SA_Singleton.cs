// Stand-in for Stan's Assets' SA_Singleton<T>: the script's one instance, made on first use on an object kept across scenes.
using UnionAssets.FLE;
using UnityEngine;

public abstract class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour {
	static T _instance;

	public static T instance {
		get {
			if(_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}
}
