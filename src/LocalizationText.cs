using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// Text component of localized labels.
	/// </summary>
	public class LocalizationText : Text
	{
	}
}
