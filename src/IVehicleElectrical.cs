/*
 * Pairs a SpiceSharp circuit component with a factory that builds per-vehicle summaries of loss,
 * own consumption and voltage.
 */
using SpiceSharp.Components;
using System;

namespace dip
{
    public interface IVehicleElectrical<T> where T : struct, IEquatable<T>, IFormattable
    {
        ICircuitComponent Component { get; }
        /// <summary>
        /// The caller supplies the T value each time the returned function builds a summary.
        /// </summary>
        Func<T, IVehicleSummary<T>> GetSummaryCreator();
    }

    public interface IVehicleSummary<T> where T : struct, IEquatable<T>, IFormattable
    {
        T TotalLoss { get; }
        T OwnConsumption { get; }
        T Voltage { get; }
    }
}
