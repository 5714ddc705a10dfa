/*
 * An electrical device at a point on a line section: it holds its solved voltage and current,
 * builds itself as a named circuit component and exposes its line's config.
 */
using System;
using SpiceSharp;
using SpiceSharp.Components;

namespace dip
{
    public interface IElectricDeviceOnLineSection<T> : IPointOnLineSection, ISummarizable<T>
        where T : struct, IEquatable<T>, IFormattable
    {
        VoltageCurrent<T> VoltageCurrent { get; set; }

        ICircuitComponent ToComponent(string name);
        ElectroConfig<T> LineConfig { get; }
    }
}
