/*
 * Gives a MonoBehaviour type T one shared instance found by a scene search on first access; if
 * none exists, it logs an error, returns null and searches again next time.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{		
	protected static T instance;
	 
	private static object _lock = new object();
 
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				lock (_lock)
				{
					if (instance == null)
					{
						// Search for existing instance.
						instance = (T)FindObjectOfType(typeof(T));						
 
						if (instance == null)
						{
							Debug.LogError("An instance of " + typeof(T) +
								" is needed in the scene, but there is none.");
						}
					}
				}
			}
 
			return instance;
		}
	}
}
