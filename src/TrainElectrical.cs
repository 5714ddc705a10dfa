/*
 * Pairs a train's circuit component with its per-vehicle summary functions. It hands out a factory
 * that takes a time, a position and the solved voltage and current, and builds a TrainSummary over
 * those functions.
 */
using SpiceSharp.Components;
using System;
using System.Collections.Generic;

namespace dip
{
    internal class TrainElectrical<T> : IElectrical<T> where T : struct, IFormattable, IEquatable<T>
    {
        public IList<Func<T, IVehicleSummary<T>>> VehicleSummaryCreators { get; }

        public ICircuitComponent Component { get; }

        public TrainElectrical(ICircuitComponent component, IList<Func<T, IVehicleSummary<T>>> vehicleSummaryCreators)
        {
            this.Component = component;
            this.VehicleSummaryCreators = vehicleSummaryCreators;
        }

        public Func<DateTime, float, VoltageCurrent<T>, ISummary<T>> GetSummaryCreator()
        {
            // The same list instance is passed to every summary this factory creates.
            return (time, position, voltageCurrent) =>
                new TrainSummary<T>(time, position, this.VehicleSummaryCreators, voltageCurrent);
        }
    }
}
