/*
 * Reports a train's state at one moment: time, position, solved voltage and current, and totals
 * over its vehicles. Each vehicle summary function is called with the train voltage whenever
 * OwnConsumption or TotalLoss is read. Those totals are recomputed on each access rather than
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dip
{
    class TrainSummary<T> : ITrainSummary<T> where T : struct, IFormattable, IEquatable<T>
    {
        public IList<Func<T, IVehicleSummary<T>>> VehicleSummaryCreators { get; }

        private VoltageCurrent<T> VoltageCurrent;

        public T OwnConsumption => 
            VehicleSummaryCreators.Select(x => x(Voltage).OwnConsumption)
            .Aggregate(default(T), Generic.Math.GenericMath.Add);

        /// <summary>
        /// Computed by Utils.ComputePower from the solved voltage and current.
        /// </summary>
        public T InputPower => Utils.ComputePower(Voltage, Current);

        public T Voltage => this.VoltageCurrent.Voltage;

        public T Current => this.VoltageCurrent.Current;

        public T TotalLoss => VehicleSummaryCreators.Select(x => x(Voltage).TotalLoss)
            .Aggregate(default(T), Generic.Math.GenericMath.Add);

        public float Position { get; }

        public DateTime Time { get; }

        public TrainSummary(DateTime time, float position, IList<Func<T, IVehicleSummary<T>>> vehicleSummaryCreators, VoltageCurrent<T> voltageCurrent)
        {
            Time = time;
            Position = position;
            VehicleSummaryCreators = vehicleSummaryCreators;
            this.VoltageCurrent = voltageCurrent;
        }

        public override string ToString()
        {
            // Fields are joined with the current culture's list separator, and the time has no
            // zero padding, as in 9:5:3.
            return string.Join(
                System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator,
                $"{Time.Hour}:{Time.Minute}:{Time.Second}",
                Position,
                Voltage,
                Current,
                TotalLoss,
                OwnConsumption,
                InputPower
                );
        }
    }
}
