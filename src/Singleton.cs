/*
 * Gives a subclass T one instance, kept across scene loads in Instance; any later copy destroys
 * its own GameObject.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance {get; private set;}

	protected Singleton() {} 

	protected void Awake()
	{
		if(Instance == null)
		{
			Instance = this as T; 
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
