/*
 * Creates one plain object per type argument with new T() on first access. This runs under a lock,
 * so concurrent first calls from several threads get the same instance. Nothing here resets it, so
 * it lasts for the rest of the process.
 */
using UnityEngine;

//=============================================================================
//
//  Singleton.cs
//
//=============================================================================
public class Singleton<T> where T : new() {

    //=========================================================================
	// Variables
	//=========================================================================

    private static readonly object _lock = new object();
    private static T _instance;
    public static T Instance {
        get {
            lock(_lock) {
                if (_instance == null) {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
