using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Behaviour with its transform cached in _trans; Show and Hide switch its GameObject on and off.
	/// </summary>
	public class TransformMonoBehaviour : MonoBehaviour
	{
		protected Transform _trans;

		protected virtual void Awake()
		{
			_trans = transform;
		}

		public virtual void Show()
		{
			// Set here too, since a pooled copy may be shown before its Awake has run.
			_trans = transform;
			gameObject.SetActive(true);
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
