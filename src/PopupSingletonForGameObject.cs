using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Access to the popup manager as PopupSingletonForGameObject&lt;PopupManager, AbstractPopup&gt;.Instance;
	/// TPopup names the popup base the manager shows.
	/// </summary>
	public static class PopupSingletonForGameObject<TManager, TPopup> where TManager : MonoBehaviour where TPopup : MonoBehaviour
	{
		public static TManager Instance
		{
			get { return SingletonForGameObject<TManager>.Instance; }
		}
	}
}
