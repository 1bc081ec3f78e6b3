// Stand-in for the Spine runtime (Esoteric Software; namespaces Spine and Spine.Unity, 3.x layout):
// plain, nothing is drawn. It records the skin and the animation set per track; a non-looping animation
// completes (the AnimationState's Complete event fires once) after one second of
// engine time, advanced by the SkeletonAnimation's Update. A looping animation never fires Complete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Skeleton
	{
		/// <summary>Name of the skin last set (null until SetSkin).</summary>
		public string SkinName { get; private set; }

		public void SetSkin(string skinName)
		{
			SkinName = skinName;
		}

		public void SetSlotsToSetupPose()
		{
		}
	}

	public class TrackEntry
	{
		internal float _time;
		internal bool _completed;

		internal TrackEntry(int trackIndex, string animationName, bool loop)
		{
			TrackIndex = trackIndex;
			AnimationName = animationName;
			Loop = loop;
		}

		public int TrackIndex { get; private set; }
		public string AnimationName { get; private set; }
		public bool Loop { get; private set; }
	}

	public class AnimationState
	{
		/// <summary>Engine time a non-looping animation lasts here.</summary>
		internal const float Duration = 1f;

		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

		public event TrackEntryDelegate Complete;

		/// <summary>Replaces the track's animation (the replaced one never completes) and returns its entry.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(trackIndex, animationName, loop);
			_tracks[trackIndex] = entry;
			return entry;
		}

		/// <summary>The entry last set on the track (kept after it completed), or null.</summary>
		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return _tracks.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		public bool Apply(Skeleton skeleton)
		{
			return true;
		}

		internal void Update(float deltaTime)
		{
			foreach (TrackEntry entry in new List<TrackEntry>(_tracks.Values))
			{
				if (entry.Loop || entry._completed || GetCurrent(entry.TrackIndex) != entry) continue;
				entry._time += deltaTime;
				if (entry._time < Duration) continue;
				entry._completed = true;
				if (Complete != null) Complete(entry);
			}
		}
	}
}

namespace Spine.Unity
{
	/// <summary>The skeleton and animation state are runtime objects, not serialized: a copy made by Instantiate gets its own.</summary>
	public class SkeletonRenderer : MonoBehaviour
	{
		[NonSerialized] public Skeleton skeleton = new Skeleton();
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		[NonSerialized] public AnimationState state = new AnimationState();

		public AnimationState AnimationState { get { return state; } }

		void Update()
		{
			state.Update(Time.deltaTime);
		}
	}
}
