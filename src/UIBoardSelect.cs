/*
 * Furniture style picker. It shows one SelectButton per type, previews the chosen type on the
 * trailer through Lobby, and on confirm or cancel sends Lobby either a new-furniture request or a
 * change request. SetSelectMode fills the buttons for one furniture item and must follow
 * StartScene, which creates the ThumbnailFactory and wires the cancel and confirm buttons. Both
 * the cancel and confirm handlers remove the per-button listeners, and thumbnails are disabled
 * after the board has slid out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace DorteRia
{

	[System.Serializable]
	public class UIBoardSelect : SlidableUIBase
	{
  		public GameObject container;
		public SelectButton[] buttonList;
		public Button btnCancle;
		public Button btnConfirm;
		
		private int _nCurrentID;
		private int _nCurrentType;
		/// <summary>
		/// Copied from UserData.FOCUSED_EPISODE in SetSelectMode, so later changes to that value do
		/// not affect the open picker.
		/// </summary>
		private int _nCurrentEpi;
		private FurnitureSpecData _ftSpecData;
		
		private ThumbnailFactory _thumbnailFactory;
		
		private bool _hasConfirm = false;
		private bool _isNewFurniture;
		
		public override void SliderAwake()
		{
			GAP_VECTOR_FACTOR = 0.7f;
			base.SliderAwake();
			_homePosition = panel.transform.localPosition;
		}

		public void StartScene(bool show = true)
		{
			SliderAwake();

			btnCancle.onClick.AddListener(OnBtnCancle);
			btnConfirm.onClick.AddListener(OnBtnConfirm);
			
			_ftSpecData = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData;
			_thumbnailFactory = new ThumbnailFactory();
			
			_hasConfirm = false;
			
			Show(show);
		}

		/// <summary>
		/// RemoveAllListeners also drops any listeners added to these buttons by other code.
		/// </summary>
		public void EndScene()
		{
			btnCancle.onClick.RemoveAllListeners();
			btnConfirm.onClick.RemoveAllListeners();
		}

		public override void OnSlideStart()
		{
		}

		/// <summary>
		/// On slide-in the click counter is reset. On slide-out, thumbnails are disabled for each
		/// button that holds more than its first child, which is the selection background.
		/// </summary>
		public override void OnSlideComplete()
		{
			if(isVisible == true)
			{
				GameConfig.HOW_MANY_CLICKS_BEFORE_FURNITURE_BUY = 0;
			}
			else
			{
				for(int i = 0; i < buttonList.Length; ++i)
				{
					int type = i+1;
					if(buttonList[i].transform.childCount > 1)
					{
						_thumbnailFactory.DisableFurniture(_nCurrentEpi, _nCurrentID, type, false);
					}
				}
			}
			isMoving = false;
			_hasConfirm = false;
		}

		public override void Show(bool isShow_)
		{		
			container.gameObject.SetActive(isShow_);
		}

		public void SetSelectMode(int furnitureID_, int currentType_, bool isNewFurniture_)
		{
			_nCurrentID = furnitureID_;
			_nCurrentType = currentType_;
			_nCurrentEpi = UserData.FOCUSED_EPISODE;
			_isNewFurniture = isNewFurniture_;
			bool flag = true;
			// In episodes 2 and 3, furniture 1 is forced to type 2, and every other type is grayed
			// out and given no listener.
			if((_nCurrentEpi == 2 && furnitureID_ == 1) || (_nCurrentEpi == 3 && furnitureID_ == 1))
			{
				_nCurrentType = 2; // force state to #2 - Now_
				flag = false;
			}
			
			Show(true);
			
			// Old listeners are cleared first so that reopening the picker does not stack select
			// handlers.
			for(int i = 0; i < buttonList.Length; ++i)
			{
				buttonList[i].onClick.RemoveAllListeners();
				
			}

			for(int i = 0; i < buttonList.Length; ++i)
			{
				// Button index i stands for type i + 1, so the first button is type 1.
				int type = i+1;
				buttonList[i].SetButton(furnitureID_, type);
				
				if(type == _nCurrentType)
				{
					GameObject furnitureFake = _thumbnailFactory.SetFurnitureThumbnail(_nCurrentEpi, furnitureID_, type, buttonList[i].transform);
					// type is declared inside the loop, so each delegate captures its own value.
					buttonList[i].onClick.AddListener(delegate { OnBtnSelect(type); } );
					buttonList[i].SetSelectMode(true);
					buttonList[i].SetGrayScale(false);
				}
				else if(flag == true)
				{
					GameObject furnitureFake = _thumbnailFactory.SetFurnitureThumbnail(_nCurrentEpi, furnitureID_, type, buttonList[i].transform);
					buttonList[i].onClick.AddListener(delegate { OnBtnSelect(type); } );
					buttonList[i].SetGrayScale(false);
				}
				else
				{
					// A grayed button gets neither a thumbnail nor a listener.
					buttonList[i].SetGrayScale(true);
				}
			}
			
			// Previews the current type on the trailer as soon as the picker opens.
			SingletonForGameObject<Lobby>.Instance.OnSelectFurniture(_nCurrentID, _nCurrentType);
		}

		public void ClearSelectButton()
		{
			_thumbnailFactory.ClearDic();
		}

		private void OnBtnCancle()
		{
			if(isMoving == true)
				return;
				
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

			// _isNewFurniture, set by SetSelectMode, decides whether Lobby undoes a new placement
			// or a change.
			if(_isNewFurniture)
				SingletonForGameObject<Lobby>.Instance.OnCancleFurniture();
			else
				SingletonForGameObject<Lobby>.Instance.OnChangeCancleFurniture();

			SingletonForGameObject<LobbyUIManager>.Instance.SetTweenVisible(false, this, 0.0f, 0.5f);
			
			for(int i = 0; i < buttonList.Length; ++i)
			{
				buttonList[i].onClick.RemoveAllListeners();
			}
		}

		private void OnBtnConfirm()
		{
			if(isMoving == true)
				return;

			_hasConfirm = true;
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

			SingletonForGameObject<LobbyUIManager>.Instance.SetTweenVisible(false, this, 0.0f, 0.5f);

			// The same flag chooses between placing a new piece and changing an existing one.
			if(_isNewFurniture)
				SingletonForGameObject<Lobby>.Instance.OnConfirmFurniture(_nCurrentID);
			else
				SingletonForGameObject<Lobby>.Instance.OnChangeFurniture(_nCurrentID);

			for(int i = 0; i < buttonList.Length; ++i)
			{
				buttonList[i].onClick.RemoveAllListeners();
			}
		}

		/// <summary>
		/// Highlights only button type - 1 and previews that type. The counter counts selections
		/// since the last slide-in.
		/// </summary>
		private void OnBtnSelect(int type)
		{
			if(isMoving == true)
				return;
			
			GameConfig.HOW_MANY_CLICKS_BEFORE_FURNITURE_BUY++;
				
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_meta_design_select);
			
			for(int i = 0; i < buttonList.Length; ++i)
			{
				if(i == type-1)
					buttonList[i].SetSelectMode(true);
				else
					buttonList[i].SetSelectMode(false);
			}

			SingletonForGameObject<Lobby>.Instance.OnSelectFurniture(_nCurrentID, type);
		}
	}
}
