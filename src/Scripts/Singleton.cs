/*
 * Lazily gives one T: one found in the scene, else a new persistent GameObject's component; null
 * when not playing.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (!Application.isPlaying) return null;
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));
				if (_instance == null)
				{
					GameObject obj = new GameObject(typeof(T).ToString());
					DontDestroyOnLoad(obj);
					_instance = obj.AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
