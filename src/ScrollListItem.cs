using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// One item of a ScrollList; idx is its zero-based place in the list.
	/// </summary>
	public class ScrollListItem : MonoBehaviour
	{
		public int idx;
		public bool hasSetData;

		public virtual void SetData(int idx_)
		{
			idx = idx_;
			hasSetData = true;
		}

		/// <summary>
		/// Called by the list when an item becomes the centre one: this item is told whether it
		/// was selected or another one was.
		/// </summary>
		public void OnCenterItemChanged(int centerItemIdx_)
		{
			if (centerItemIdx_ == idx)
			{
				OnItemSelected();
			}
			else
			{
				OnOtherItemSelected(centerItemIdx_);
			}
		}

		protected virtual void OnItemSelected() {}

		protected virtual void OnOtherItemSelected(int centerItemIdx_) {}
	}
}
