namespace DorteRia
{
	/// <summary>
	/// What the roadmap is started with; fromClear plays the clear effect on the episode just
	/// finished.
	/// </summary>
	public class RoadmapSceneParam : BaseSceneParam
	{
		public bool fromClear;
	}
}
