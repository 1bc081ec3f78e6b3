using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Base of every popup. Show activates it on top of its siblings and calls OnShow; Hide calls
	/// OnHide, whose base hides the popup, or destroys it when destroyAfterUse is set.
	/// </summary>
	public abstract class AbstractPopup : MonoBehaviour
	{
		public bool destroyAfterUse;

		public virtual void Show()
		{
			gameObject.SetActive(true);
			// Re-attaching to the same parent puts it after its siblings, drawn on top.
			transform.SetParent(transform.parent, false);
			OnShow();
		}

		public virtual void Hide()
		{
			OnHide();
		}

		protected virtual void OnShow() {}

		/// <summary>
		/// Overrides running code before this base call still see the popup open.
		/// </summary>
		protected virtual void OnHide()
		{
			if (destroyAfterUse)
			{
				Destroy(gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		protected virtual void Awake()
		{
			DorteRiaAwake();
		}

		protected virtual void OnDestroy()
		{
			DorteRiaOnDestroy();
		}

		protected virtual void OnDisable()
		{
			DorteRiaOnDisable();
		}

		protected virtual void DorteRiaAwake() {}

		protected virtual void DorteRiaOnDestroy() {}

		protected virtual void DorteRiaOnDisable() {}
	}
}
