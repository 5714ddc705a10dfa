/*
 * Record of one substation's state at one time and position: voltage and current, both read from
 * the contained VoltageCurrent, plus the total loss.
 */
using System;
using System.Globalization;

namespace dip
{
    internal class SubStationSummary<T> : IVCSummary<T> where T : struct, System.IEquatable<T>, System.IFormattable
    {
        public T TotalLoss { get; }
        public T Voltage => VoltageCurrent.Voltage;
        public T Current => VoltageCurrent.Current;
        public VoltageCurrent<T> VoltageCurrent { get; set; }
        public float Position { get; }
        public DateTime Time { get; }

        public SubStationSummary(DateTime time, float position, VoltageCurrent<T> voltageCurrent, T totalLoss)
        {
            TotalLoss = totalLoss;
            VoltageCurrent = voltageCurrent;
            Position = position;
            Time = time;
        }

        /// <summary>
        /// Joins one row with the current culture's list separator: the time as unpadded
        /// hour:minute:second, then position, voltage, current and total loss. For example,
        /// 08:05:03 is written as 8:5:3.
        /// </summary>
        public override string ToString()
        {
            return string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator,
                string.Format("{0}:{1}:{2}", Time.Hour, Time.Minute, Time.Second), Position, Voltage, Current, TotalLoss);
        }
    }
}
