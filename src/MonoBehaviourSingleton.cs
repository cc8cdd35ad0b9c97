using UnityEngine;

// The one T of the scene: found there, or added to a new GameObject, and Init()ed when first handed out.
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T> {
    private static T instance;

    public static T get {
        get {
            // Unity's == null also holds once the cached one was destroyed (new scene, reset world): find again.
            if (instance == null) {
                instance = FindObjectOfType<T>();
                if (instance == null) {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                instance.Init();
            }
            return instance;
        }
    }

    public virtual void Init() {
    }
}
