/*
 * Button subclass for one furniture option that records its furniture and type IDs and shows its
 * selected state through its first child object.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DorteRia
{
	public class SelectButton : Button
	{

		public GameObject selectBack;

		private int furnitureID;
		private int typeID;
		
		private Image          _image;

		public void SetButton(int furnitureID_, int typeID_)
		{
			furnitureID = furnitureID_;
			typeID = typeID_;

			// SetButton must run before SetSelectMode, because it fetches selectBack from child
			// index 0 and starts it hidden.
			selectBack = this.gameObject.transform.GetChild(0).gameObject;
			selectBack.SetActive(false);
			SetDisplay();
		}

		public void SetSelectMode(bool isSelected_)
		{
			selectBack.SetActive(isSelected_);
		}
		
		public void SetGrayScale(bool _isGray)
		{
			Color color = this.gameObject.GetComponent<Image>().color;
			// Gray mode sets alpha to 0, so the image turns fully transparent while its RGB stays
			// the same.
			color.a = _isGray ? 0 : 1;
			this.gameObject.GetComponent<Image>().color = color;
		}


		private void SetDisplay()
		{
		}
	}
}
