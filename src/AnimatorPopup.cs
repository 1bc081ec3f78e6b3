namespace DorteRia
{
	/// <summary>
	/// Popup whose opening and closing are played by an Animator on the prefab.
	/// </summary>
	public class AnimatorPopup : AbstractPopup
	{
	}
}
