/*
 * Gives a MonoBehaviour type a static Instance that searches the loaded scenes for a T on first
 * use and caches it.
 */
using UnityEngine;

public class CSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	public static T Instance {
		get {
			if( instance == null ) {
				// If no T exists this stays null, so every later read searches again.
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
}
