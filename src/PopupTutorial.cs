using UnityEngine;
using UnityEngine.UI;
using System;

namespace DorteRia
{
	/// <summary>
	/// Tutorial shown as pages. Child 1 holds one group per tutorial, and each group's children are
	/// its pages in order.
	/// </summary>
	public class PopupTutorial : AbstractPopup
	{
		private GameObject[] _arrPhaseObj;
		private int _curPhase;
		private Action _onClose;
		
		public void Set(int index, Action onClose_)
		{
			_onClose = onClose_;
			_curPhase = 0;
			
			Transform trans = gameObject.transform.GetChild(1);

			for (int i = 0; i < trans.childCount; i++)
			{
				trans.GetChild(i).gameObject.SetActive(false);			
			}

			// index must be below the number of groups, or GetChild throws.
			Transform nextTrans = trans.GetChild(index);

			nextTrans.gameObject.SetActive(true);
			
			_arrPhaseObj = new GameObject[nextTrans.childCount];
			
			for(int i = 0; i < nextTrans.childCount; i++)
			{
				_arrPhaseObj[i] = nextTrans.GetChild(i).gameObject;
				_arrPhaseObj[i].SetActive(false);
				
				if(i == 0) 
					_arrPhaseObj[i].SetActive(true);
			}
			
			// Every button in the group, active or not, moves to the next page. Calling Set again
			// on the same group replaces the listeners rather than adding them a second time.
			var btnArray = nextTrans.GetComponentsInChildren<Button>(true);
			
			foreach (var itr in btnArray)
			{
				itr.onClick.RemoveListener(OnClickNext);
				itr.onClick.AddListener(OnClickNext);
			}
		}
		
		public void OnClickNext()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

			++_curPhase;
			
			// Past the last page the tutorial hides. Set starts the count again at the first page.
			if(_curPhase >= _arrPhaseObj.Length)
			{
				Hide();
			}
			else
			{
				for(int i = 0; i < _arrPhaseObj.Length; i++)
				{
					_arrPhaseObj[i].SetActive(_curPhase == i);
				}
			}
		}
		
		protected override void OnHide()
		{
			// The callback runs before base.OnHide, so it sees the popup before the base hide
			// logic.
			if(_onClose != null)
			{
				_onClose();
			}
			
			base.OnHide();
		}
	}
}
