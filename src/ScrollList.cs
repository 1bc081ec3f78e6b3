using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The roadmap's posters: one MovieSelectItem per episode up to max_episode + 1 (the last one
	/// coming soon), in a row under Roadmap's list container with the centre one enlarged. Only
	/// the centre poster's watch button is offered; SwipeHandler moves the centre along the row.
	/// </summary>
	public class ScrollList : MonoBehaviour
	{
		private const float ITEM_GAP = 400f;
		/// <summary>
		/// MovieSelectItem's clear effect: fade 0.3 s, spotlight 1 s, award fade 1 s.
		/// </summary>
		private const float CLEAR_EFFECT_SECONDS = 2.3f;
		/// <summary>
		/// MovieSelectItem's unlock colour tween.
		/// </summary>
		private const float OPEN_EFFECT_SECONDS = 1f;
		private const float MOVE_SECONDS = 0.5f;

		private List<MovieSelectItem> _itemList = new List<MovieSelectItem>();
		private int _centerItemIndex;

		public void SetReady(int centerItemIndex_)
		{
			int count = GetMaxEpisode() + 1;
			Transform container = SingletonForGameObject<Roadmap>.Instance.goListContainer.transform;
			for (int i = _itemList.Count; i < count; ++i)
			{
				GameObject go = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.MovieSelectItem));
				go.name = Utility.UseStringBuilder("MovieSelectItem_{0}", i + 1);
				go.transform.SetParent(container, false);
				MovieSelectItem item = go.GetComponent<MovieSelectItem>();
				item.SetData(i);
				item.OnSelected = OnItemWatched;
				_itemList.Add(item);
			}

			_centerItemIndex = centerItemIndex_;
			for (int i = 0; i < _itemList.Count; ++i)
			{
				MovieSelectItem item = _itemList[i];
				item.gameObject.SetActive(true);
				// SetDisplay records the position as the poster's home.
				item.transform.localPosition = GetItemPosition(i);
				item.SetCharacter();
				item.SetDisplay();
				item.SetScale(i == _centerItemIndex ? 1f : 0f);
			}
		}

		public void HideCenterThreeItem()
		{
			for (int i = _centerItemIndex - 1; i <= _centerItemIndex + 1; ++i)
			{
				if (i >= 0 && i < _itemList.Count)
					_itemList[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The cleared poster (the centre) gets its award, the next one unlocks and, unless it is
		/// coming soon, becomes the centre; then the roadmap takes input.
		/// </summary>
		public void ShowClearEffect()
		{
			StartCoroutine(ClearEffectStep());
		}

		/// <summary>
		/// The poster step_ places to the right (negative: left) becomes the centre and offers its
		/// watch button instead of the old centre; past either end nothing moves.
		/// </summary>
		public void MoveCenter(int step_)
		{
			int centerItemIndex = _centerItemIndex + step_;
			if (centerItemIndex < 0 || centerItemIndex >= _itemList.Count)
			{
				return;
			}
			HideCurrentButton();
			_centerItemIndex = centerItemIndex;
			MoveToCenter();
			ShowCurrentButton();
		}

		public void ShowCurrentButton()
		{
			_itemList[_centerItemIndex].SetButtonVisible(true);
		}

		public void HideCurrentButton()
		{
			_itemList[_centerItemIndex].SetButtonVisible(false);
		}

		public void OnEndScene()
		{
			foreach (MovieSelectItem item in _itemList)
			{
				item.SetButtonVisible(false);
			}
		}

		private IEnumerator ClearEffectStep()
		{
			_itemList[_centerItemIndex].OnClearEpisode();
			yield return YieldInstructionCache.WaitForSeconds(CLEAR_EFFECT_SECONDS);

			int nextIndex = _centerItemIndex + 1;
			_itemList[nextIndex].OnOpenEpisode();
			if (nextIndex < GetMaxEpisode())
			{
				yield return YieldInstructionCache.WaitForSeconds(OPEN_EFFECT_SECONDS);
				_centerItemIndex = nextIndex;
				MoveToCenter();
				yield return YieldInstructionCache.WaitForSeconds(MOVE_SECONDS);
			}
			SingletonForGameObject<Roadmap>.Instance.OnInputReady();
		}

		/// <summary>
		/// Slides the posters so the centre one sits in the middle, enlarged.
		/// </summary>
		private void MoveToCenter()
		{
			for (int i = 0; i < _itemList.Count; ++i)
			{
				_itemList[i].transform.DOLocalMoveX(GetItemPosition(i).x, MOVE_SECONDS);
				_itemList[i].SetScale(i == _centerItemIndex ? 1f : 0f);
			}
		}

		/// <summary>
		/// A watched poster stays, the others make way.
		/// </summary>
		private void OnItemWatched()
		{
			foreach (MovieSelectItem item in _itemList)
			{
				item.OnCenterItemChanged(_centerItemIndex);
			}
		}

		private Vector3 GetItemPosition(int index_)
		{
			return (index_ - _centerItemIndex) * ITEM_GAP * Utils.v3Left;
		}

		private int GetMaxEpisode()
		{
			return SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode;
		}
	}
}
