using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Full-screen cover that blocks input while any reason for it is shown.
	/// </summary>
	public class CoverManager : SingletonForGameObject<CoverManager>
	{
		public enum E_Type
		{
			PURCHASE_INITIALIZE
		}

		private HashSet<E_Type> _shownTypes = new HashSet<E_Type>();
		private GameObject _cover;

		/// <summary>
		/// Shows the cover at once, without a fade. The flag some callers pass changes nothing here:
		/// the cover looks the same either way.
		/// </summary>
		public void ShowImmediately(E_Type type_, bool b_ = false)
		{
			_shownTypes.Add(type_);
			Refresh();
		}

		public void Hide(E_Type type_)
		{
			_shownTypes.Remove(type_);
			Refresh();
		}

		private void Refresh()
		{
			if (_cover == null)
			{
				_cover = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.CanvasCoverManager));
				_cover.transform.SetParent(transform, false);
			}
			_cover.SetActive(_shownTypes.Count > 0);
		}
	}
}
