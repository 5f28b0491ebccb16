/*
 * Gives each derived component type one shared instance, found lazily on first access. An existing
 * scene object of type T is used if there is one. Otherwise a new T is attached to a GameObject
 * named after the type, found or created, and kept across scene loads with DontDestroyOnLoad.
 */
using UnityEngine;

//=============================================================================
//
//  MonoSingleton.cs
//
//=============================================================================
public abstract class MonoSingleton<T> : MonoBehaviour
    where T : MonoSingleton<T>, new() {

    //=========================================================================
	// Variables
	//=========================================================================
	protected static T instance = null;
    private static bool _onApplicationQuit = false;
    public static T Instance
    {
        get
        {
            // Unity's overloaded == also counts a destroyed component as null, so after
            // destruction the next access searches again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                var count = FindObjectsOfType<T>().Length;
                if (count > 1)
                {
                    return instance;
                }

                if (instance == null)
                {
                    string goName = typeof(T).Name;
                    GameObject go = GameObject.Find(goName);
                    if (go == null)
                        go = new GameObject(goName);

                    instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }

    private void OnApplicationQuit()
    {
        _onApplicationQuit = true;
    }
}
