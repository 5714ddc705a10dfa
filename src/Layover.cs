/*
 * A stop paired with how long a train waits there.
 */
using System;

namespace dip {
	public class Layover {
		public Layover(Stop stop, TimeSpan timeSpan) {
			this.Place = stop;
			this.Duration = timeSpan;
		}

		public Stop Place { get; set; }
		public TimeSpan Duration { get; set; }
	}
}
