/*
 * Collects the stops that lie between a route's start and end points, in travel order. It then
 * shows a layovers UI for them and reads back the layovers and start time entered there.
 */
using dip.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace dip {
	public class LayoverManager {
		private List<Stop> stopsOnRoute;

		public List<Layover> Data { get; }
		public DateTime BeginTime { get; }

		private ILayoversUi ui;

		public LayoverManager(ILineSection lineSection, IPointOnLineSection beginPoint, IPointOnLineSection endPoint) {
			TrackDirection direction = lineSection.GetDirectionChecked(beginPoint, endPoint);
			// Both end points are included, and each stop is copied into a new Stop object.
			this.stopsOnRoute = lineSection.Stops.Where(stop =>
				LineSection.CompareDistancesByDirection(stop.Position, beginPoint.Position, direction) >= 0
				&& LineSection.CompareDistancesByDirection(stop.Position, endPoint.Position, direction) <= 0)
				.Select(stop => new Stop(stop.Name, stop.Position)).ToList();
			// Reversed for falling direction, so the order matches the direction of travel.
			if (direction == TrackDirection.falling) {
				this.stopsOnRoute.Reverse();
			}
			// With no direction, the train does not move, so at least one stop must lie at its
			// position.
			if (direction == TrackDirection.none && this.stopsOnRoute.Count == 0) {
				throw new InvalidOperationException("vlak stojící mimo stanici není podporován");
			}
			this.ui = new LayoversUi(this.stopsOnRoute);
			this.ui.Show();
			this.Data = this.ui.GetLayovers();
			this.BeginTime = this.ui.GetBeginTime();
		}
	}
}
