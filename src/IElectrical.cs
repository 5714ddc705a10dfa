/*
 * Pairs a circuit component with a factory that builds summaries from a time, a float and a
 * voltage-current pair.
 */
using System;
using SpiceSharp.Components;

namespace dip
{
    public interface IElectrical<T> where T : struct, IFormattable, IEquatable<T>
    {
        ICircuitComponent Component { get; }
        Func<DateTime, float, VoltageCurrent<T>, ISummary<T>> GetSummaryCreator();
    }
}
