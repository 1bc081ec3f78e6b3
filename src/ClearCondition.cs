using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// One collect target row: the target's icon and how many to collect.
	/// </summary>
	public class ClearCondition : MonoBehaviour
	{
		public Image imgIcon;
		public Text tfCount;

		public void Init(CollectData data_)
		{
			imgIcon.sprite = data_.GetTargetIcon();
			tfCount.text = data_.targetcount.ToString();
		}

		/// <summary>
		/// Removes the row; rows are built anew for every level.
		/// </summary>
		public void Clear()
		{
			Destroy(gameObject);
		}
	}
}
