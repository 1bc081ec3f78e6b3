using UnityEngine;
using UnityEngine.EventSystems;

namespace DorteRia
{
	/// <summary>
	/// Swipe input of the roadmap list; the list only follows swipes while isAvailable. A horizontal
	/// swipe to the right brings the previous poster to the centre, one to the left the next.
	/// </summary>
	public class SwipeHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// Shorter horizontal moves, in screen pixels, are taps or jitter rather than swipes.
		/// </summary>
		private const float MIN_SWIPE_DISTANCE = 50f;

		public bool isAvailable;

		private ScrollList _scrollList;
		private bool _isSwiping;

		private void Awake()
		{
			_scrollList = GetComponent<ScrollList>();
		}

		/// <summary>
		/// A swipe counts only when it also began while isAvailable.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData_)
		{
			_isSwiping = isAvailable;
		}

		/// <summary>
		/// Nothing follows the finger; the handler exists because the event system sends begin and
		/// end of a drag only to an object that handles the drag itself.
		/// </summary>
		public void OnDrag(PointerEventData eventData_)
		{
		}

		public void OnEndDrag(PointerEventData eventData_)
		{
			if (!_isSwiping || !isAvailable)
			{
				return;
			}
			_isSwiping = false;

			Vector2 move = eventData_.position - eventData_.pressPosition;
			if (Mathf.Abs(move.x) < MIN_SWIPE_DISTANCE || Mathf.Abs(move.x) < Mathf.Abs(move.y))
			{
				return;
			}
			_scrollList.MoveCenter(move.x > 0 ? -1 : 1);
		}
	}
}
