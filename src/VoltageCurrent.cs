/*
 * A mutable pair of voltage and current sharing one element type, real or complex.
 */
using System;

namespace dip
{
    public class VoltageCurrent<T> where T : struct, IEquatable<T>, IFormattable
    {
        public T Voltage { get; set; }
        public T Current { get; set; }

        public VoltageCurrent(T voltage, T current)
        {
            Voltage = voltage;
            Current = current;
        }
    }
}
