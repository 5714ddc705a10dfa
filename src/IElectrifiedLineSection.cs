/*
 * A line section with electrical data: its config, the stationary devices on it, and a way to
 * build the longitudinal impedance between two positions as a named circuit component.
 */
using System;
using System.Collections.Generic;
using SpiceSharp.Components;

namespace dip
{
    public interface IElectrifiedLineSection<T> : ILineSection, IEquatable<ILineSection>
        where T : struct, IEquatable<T>, IFormattable
    {
        ICircuitComponent MakeLongitudinalImpedance(float leftPosition, float rightPosition, string name);
        IList<IStationaryDevice<T>> StationaryDevices { get; }
        ElectroConfig<T> Config { get; }
    }
}
