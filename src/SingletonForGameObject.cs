using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Component singleton: Instance is the live component, else the one in the scene, else a new
	/// GameObject named after the type carrying it.
	/// </summary>
	public class SingletonForGameObject<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				// Destroyed components compare equal to null, so a reset scene gets a fresh one.
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				if (_instance == null)
				{
					// AddComponent runs Awake, which registers the new component.
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			_instance = this as T;
			DorteRiaAwake();
		}

		protected virtual void OnDestroy()
		{
			DorteRiaOnDestroy();
			if ((object)_instance == (object)this)
			{
				_instance = null;
			}
		}

		protected virtual void DorteRiaAwake() {}

		protected virtual void DorteRiaOnDestroy() {}
	}
}
