// Stand-in for the Unity engine's audio (AudioClip, AudioSource), written for these scripts: nothing is heard;
// the clips played are recorded in AudioSource.playedClips.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip() { }
	}

	/// <summary>A clip that does not loop plays for 1 s of engine time.</summary>
	public class AudioSource : Behaviour
	{
		const float ClipLength = 1f;
		/// <summary>Names of the clips played (Play and PlayOneShot), in order (cleared by Engine.Reset).</summary>
		public static readonly List<string> playedClips = new List<string>();
		[NonSerialized] double _startedAt = -1;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get { return _startedAt >= 0 && (loop || Engine._time < _startedAt + ClipLength); } }

		public void Play()
		{
			if (clip == null)
				return;
			playedClips.Add(clip.name);
			_startedAt = Engine._time;
		}

		public void Stop() { _startedAt = -1; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
				playedClips.Add(clip.name);
		}
	}
}
