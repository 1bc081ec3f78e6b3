using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Opens popups from their prefabs: each resource is instantiated once under the manager and
	/// reused, unless it was destroyed after use.
	/// </summary>
	public class PopupManager : SingletonForGameObject<PopupManager>
	{
		private Dictionary<E_Resource, GameObject> _popupDic = new Dictionary<E_Resource, GameObject>();

		protected override void DorteRiaAwake()
		{
			// Popups stretch themselves over their parent's RectTransform, so the manager is a UI root.
			if (GetComponent<RectTransform>() == null)
			{
				gameObject.AddComponent<RectTransform>();
			}
		}

		/// <summary>
		/// Shows the popup on top and returns it; callers pass their data with Set afterwards.
		/// </summary>
		public T Show<T>(E_Resource resource) where T : AbstractPopup
		{
			GameObject go;
			// A popup destroyed after use compares equal to null and is made again.
			if (_popupDic.TryGetValue(resource, out go) == false || go == null)
			{
				go = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(resource));
				go.transform.SetParent(transform, false);
				_popupDic[resource] = go;
			}

			T popup = go.GetComponent<T>();
			popup.Show();
			return popup;
		}
	}
}
