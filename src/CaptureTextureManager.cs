using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The episode posters' pictures of the two leads. There is no art or capture here: each is the
	/// blank sprite named after the episode.
	/// </summary>
	public class CaptureTextureManager : SingletonForGameObject<CaptureTextureManager>
	{
		public Sprite GetActressTextureByEpi(int episode_)
		{
			return Resources.Load<Sprite>(Utility.UseStringBuilder("capture_actress_{0}", Utils.GetIntFormatToThreeDigitString(episode_)));
		}

		public Sprite GetActorTextureByEpi(int episode_)
		{
			return Resources.Load<Sprite>(Utility.UseStringBuilder("capture_actor_{0}", Utils.GetIntFormatToThreeDigitString(episode_)));
		}
	}
}
