namespace DorteRia
{
	/// <summary>
	/// How a SlidableUIBase panel slides; no kind is named by the game yet.
	/// </summary>
	public enum SlideType
	{
	}
}
