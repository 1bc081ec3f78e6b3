namespace DorteRia
{
	/// <summary>
	/// What the lobby is started with: where it came from, and whether the focused episode's start
	/// dialogue is still to come.
	/// </summary>
	public class SceneParamData : BaseSceneParam
	{
		/// <summary>
		/// TYPE1: the focused episode's start was not passed, so its start dialogue plays. TYPE2: it
		/// was. EPI_UPGRADE: the profile was replaced (data sync) and the lobby reloads it.
		/// </summary>
		public enum State
		{
			TYPE1,
			TYPE2,
			EPI_UPGRADE
		}

		public State state;
		public SceneType fromScene;
		/// <summary>
		/// From the roadmap: true when the watched episode is a new one (its start not passed).
		/// </summary>
		public bool isQuit;
	}
}
