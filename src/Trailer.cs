using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia.Doppio
{
	/// <summary>
	/// One episode's set in the lobby: each bought furniture in its chosen type, and select icons
	/// on the next furniture not yet bought (at most max_furniture_icon_exposure, in table order).
	/// Tapping an icon or a bought piece opens the lobby's select board; the Lobby then previews,
	/// confirms or cancels through TrailerManager.
	/// </summary>
	public class Trailer : MonoBehaviour
	{
		/// <summary>
		/// Child names of a furniture's styles, by type (1 to 3); 0 is not bought.
		/// </summary>
		private static readonly string[] TYPE_NAMES = { string.Empty, "A", "B", "C" };

		private int _episodeID;
		private Dictionary<int, GameObject> _furnitureDic = new Dictionary<int, GameObject>();
		private Dictionary<int, GameObject> _iconDic = new Dictionary<int, GameObject>();
		private int _selectID;
		private int _lastFurnitureID;

		public void Initialize(int episodeID_)
		{
			_episodeID = episodeID_;
			EpisodeTrailerUserData trailerData = GetTrailerData();
			foreach (Table_furnitureRow row in GetRowList())
			{
				int furnitureID = row.furnitureID;
				string name = Utility.UseStringBuilder("Furniture_{0}_{1}", episodeID_, furnitureID);
				E_Resource resource;
				Utility.TryConvertEnumToEnum(name, out resource);
				GameObject furniture = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(resource));
				furniture.name = name;
				furniture.transform.SetParent(transform, false);
				furniture.GetComponent<Button>().onClick.AddListener(delegate { OnBtnFurniture(furnitureID); });
				_furnitureDic[furnitureID] = furniture;
				ShowFurniture(furnitureID, trailerData.GetFurnitureType(furnitureID));
			}
			RefreshIcons();
		}

		/// <summary>
		/// Previews a style of the selected furniture.
		/// </summary>
		public void ShowTempFurniture(int furnitureID_, int typeID_)
		{
			_selectID = furnitureID_;
			ShowFurniture(furnitureID_, typeID_);
		}

		/// <summary>
		/// A new furniture's preview is taken away.
		/// </summary>
		public void CancelSelect()
		{
			ShowFurniture(_selectID, 0);
			SetIconActiveTemporary(true);
		}

		/// <summary>
		/// A bought furniture goes back to its saved style.
		/// </summary>
		public void CancelChange()
		{
			ShowFurniture(_selectID, GetTrailerData().GetFurnitureType(_selectID));
			SetIconActiveTemporary(true);
		}

		/// <summary>
		/// The previewed style stays (the Lobby saved it first); the icons move on to the next
		/// furniture.
		/// </summary>
		public void ConfirmSelect()
		{
			_lastFurnitureID = _selectID;
			RefreshIcons();
		}

		public void SetIconActiveTemporary(bool isShow_)
		{
			foreach (GameObject icon in _iconDic.Values)
			{
				icon.SetActive(isShow_);
			}
		}

		/// <summary>
		/// Every piece pops in turn; onComplete_ runs after the last.
		/// </summary>
		public void ShowCompleteEffect(Action onComplete_)
		{
			StartCoroutine(CompleteEffectStep(onComplete_));
		}

		public Vector3 GetLastFurnitureGlobalPosition()
		{
			return _furnitureDic[_lastFurnitureID].transform.position;
		}

		private IEnumerator CompleteEffectStep(Action onComplete_)
		{
			SetIconActiveTemporary(false);
			foreach (GameObject furniture in _furnitureDic.Values)
			{
				SingletonForGameObject<CommonEffectManager>.Instance.AddObjectAppear(furniture.transform.position);
				yield return YieldInstructionCache.WaitForSeconds(0.1f);
			}
			onComplete_();
		}

		private void RefreshIcons()
		{
			foreach (GameObject icon in _iconDic.Values)
			{
				Destroy(icon);
			}
			_iconDic.Clear();

			EpisodeTrailerUserData trailerData = GetTrailerData();
			int exposure = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_furniture_icon_exposure;
			foreach (Table_furnitureRow row in GetRowList())
			{
				if (_iconDic.Count >= exposure)
					break;
				int furnitureID = row.furnitureID;
				if (trailerData.GetFurnitureType(furnitureID) > 0)
					continue;

				GameObject icon = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.SelectIcon));
				icon.name = Utility.UseStringBuilder("SelectIcon_{0}", furnitureID);
				icon.transform.SetParent(transform, false);
				icon.transform.position = _furnitureDic[furnitureID].transform.position;
				icon.GetComponent<Button>().onClick.AddListener(delegate { OnBtnIcon(furnitureID); });
				_iconDic[furnitureID] = icon;
			}
		}

		/// <summary>
		/// Only the child of the chosen style is shown; a furniture not bought is hidden.
		/// </summary>
		private void ShowFurniture(int furnitureID_, int type_)
		{
			GameObject furniture = _furnitureDic[furnitureID_];
			furniture.SetActive(type_ > 0);
			for (int i = 0; i < furniture.transform.childCount; ++i)
			{
				Transform child = furniture.transform.GetChild(i);
				if (Array.IndexOf(TYPE_NAMES, child.name) > 0)
					child.gameObject.SetActive(child.name == TYPE_NAMES[type_]);
			}
		}

		private void OnBtnIcon(int furnitureID_)
		{
			OpenSelectBoard(furnitureID_, 1, true);
		}

		private void OnBtnFurniture(int furnitureID_)
		{
			OpenSelectBoard(furnitureID_, GetTrailerData().GetFurnitureType(furnitureID_), false);
		}

		/// <summary>
		/// One selection at a time: taps are ignored while the board is open or moving.
		/// </summary>
		private void OpenSelectBoard(int furnitureID_, int type_, bool isNew_)
		{
			LobbyUIManager lobbyUI = SingletonForGameObject<LobbyUIManager>.Instance;
			if (lobbyUI.uiBoardSelect.isVisible || lobbyUI.uiBoardSelect.isMoving)
				return;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			_selectID = furnitureID_;
			SetIconActiveTemporary(false);
			lobbyUI.uiBoardSelect.SetSelectMode(furnitureID_, type_, isNew_);
			lobbyUI.SetTweenVisible(true, lobbyUI.uiBoardSelect, 0f, 0.5f);
		}

		private List<Table_furnitureRow> GetRowList()
		{
			return SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(_episodeID).furnitureRowList;
		}

		private EpisodeTrailerUserData GetTrailerData()
		{
			return SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(_episodeID);
		}
	}
}
