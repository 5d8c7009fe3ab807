/*
 * A timeline is applied to a skeleton between two times, collects the events it passes, and is
 * weighted by alpha.
 */
using System.Collections.Generic;

namespace Spine {
	public interface Timeline {
		void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
	}
}
