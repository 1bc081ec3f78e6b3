using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Long-press handler of furniture objects.
	/// </summary>
	public class LongClickButton : MonoBehaviour
	{
	}
}
