/*
 * Couples a circuit component with a function that builds a vehicle summary from a voltage;
 * Vehicle.GetOtherConsumption creates one around a resistor. GetSummaryCreator returns a new
 * delegate that forwards to the stored function.
 */
using System;
using Generic.Math;
using MathNet.Numerics;
using SpiceSharp;
using SpiceSharp.Components;

namespace dip
{
    public class VehicleElectrical<T> : IVehicleElectrical<T> where T : struct, IEquatable<T>, IFormattable
    {
        private Func<T, IVehicleSummary<T>> VehicleSummaryCreator { get; }
        public ICircuitComponent Component { get; }

        public Func<T, IVehicleSummary<T>> GetSummaryCreator()
        {
            return voltage => VehicleSummaryCreator(voltage);
        }

        public VehicleElectrical(ICircuitComponent component, Func<T, IVehicleSummary<T>> vehicleSummaryCreator)
        {
            Component = component;
            VehicleSummaryCreator = vehicleSummaryCreator;
        }
    }
}
