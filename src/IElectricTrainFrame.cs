/*
 * An electrical device on the line that is also a train, giving access to its moving-frame state.
 */
using System;
using SpiceSharp.Components;

namespace dip
{
    public interface IElectricTrainFrame<T> : IElectricDeviceOnLineSection<T>
        where T : struct, IEquatable<T>, IFormattable
    {
        IMovingTrainFrame MovingTrainFrame { get; }
    }
}
