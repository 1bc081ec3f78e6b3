using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Swipe input of the roadmap list; the list only follows swipes while isAvailable.
	/// </summary>
	public class SwipeHandler : MonoBehaviour
	{
		public bool isAvailable;
	}
}
