namespace DorteRia
{
	/// <summary>
	/// Base of what a scene change hands to the starting scene's StartScene; each scene casts it to
	/// its own kind.
	/// </summary>
	public class BaseSceneParam
	{
	}
}
