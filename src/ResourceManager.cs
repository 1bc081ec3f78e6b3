using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Prefabs from the engine's Resources, loaded once by name and cached.
	/// </summary>
	public class ResourceManager : SingletonForGameObject<ResourceManager>
	{
		private Dictionary<string, GameObject> _prefabDic = new Dictionary<string, GameObject>();

		public GameObject Get(E_Resource resource)
		{
			return GetByStr(resource.ToString());
		}

		public GameObject GetByStr(string name)
		{
			GameObject prefab;
			if (_prefabDic.TryGetValue(name, out prefab) == false || prefab == null)
			{
				prefab = Resources.Load<GameObject>(name);
				_prefabDic[name] = prefab;
			}
			return prefab;
		}
	}
}
