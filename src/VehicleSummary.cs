/*
 * Holds one vehicle's voltage and own consumption. It computes the total loss once, at
 * construction, by applying the supplied function to the voltage; later reads never recompute it.
 */
using System;
using Generic.Math;
using MathNet.Numerics;
using static Generic.Math.GenericMath;

namespace dip
{
    internal class VehicleSummary<T> : IVehicleSummary<T> where T : struct, IEquatable<T>, IFormattable
    {
        public T OwnConsumption { get; }
        public T TotalLoss { get; }
        public T Voltage { get; }
        private Func<T, T> voltageToLossComputer;
        public DateTime Time { get; }

        public VehicleSummary(T voltage, T ownConsumption, Func<T, T> voltageToLossComputer)
        {
            Voltage = voltage;
            this.voltageToLossComputer = voltageToLossComputer;
            OwnConsumption = ownConsumption;
            TotalLoss = voltageToLossComputer(Voltage);
        }
    }
}
