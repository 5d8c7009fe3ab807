// Stand-in for the Spine runtime: which animation plays on each track, looping or not.
using System.Collections.Generic;

namespace Spine
{
	public class TrackEntry
	{
		public string AnimationName;
		public bool Loop;
	}

	public class AnimationState
	{
		private readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();

		/// <summary>
		/// Replaces what the track plays, from its start.
		/// </summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry();
			entry.AnimationName = animationName;
			entry.Loop = loop;
			m_Tracks[trackIndex] = entry;
			return entry;
		}
	}
}
