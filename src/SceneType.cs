namespace DorteRia
{
	/// <summary>
	/// The scenes SceneTransitionManager changes between.
	/// </summary>
	public enum SceneType
	{
		E_LOBBY,
		E_ROADMAP,
		E_INGAME
	}
}
