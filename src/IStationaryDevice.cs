using System;

namespace dip
{
    /// <summary>
    /// A device that stands at one place on the line section, such as a feeding station.
    /// </summary>
    public interface IStationaryDevice<T> : IElectricDeviceOnLineSection<T>
        where T : struct, IEquatable<T>, IFormattable
    {
    }
}
