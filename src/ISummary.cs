using System;
using System.Collections.Generic;

namespace dip
{
    /// <summary>
    /// The constraints on T let one summary contract serve different numeric types, which must be
    /// formattable for text output.
    /// </summary>
    public interface ISummarizable<T> where T : struct, IEquatable<T>, IFormattable
    {
        /// <summary>
        /// Gets the summary record of the object.
        /// </summary>
        /// <param name="time">The time of the summary.</param>
        /// <returns>A summary record of the object.</returns>
        ISummary<T> GetSummary(DateTime time);

        /// <summary>
        /// The headers for the summary texts.
        /// </summary>
        IList<string> Labels { get; }

        /// <summary>
        /// The name of the file which is connected to the summary.
        /// </summary>
        string File { get; }
    }

    /// <summary>
    /// Represents a simple summary holding the total energy loss of the object.
    /// </summary>
    public interface ISummary<T> where T : struct, IFormattable, IEquatable<T>
    {
        /// <summary>
        /// Gets the total loss of the specified class.
        /// </summary>
        T TotalLoss { get; }
        /// <summary>
        /// Gets the time when the summary was created.
        /// </summary>
        DateTime Time { get; }

        /// <summary>
        /// Gets the summary in the string format.
        /// </summary>
        string ToString();
    }

    /// <summary>
    /// Represents a voltage/current summary for a vehicle.
    /// </summary>
    public interface IVCSummary<T> : ISummary<T> where T : struct, IFormattable, IEquatable<T>
    {
        /// <summary>
        /// Gets the voltage.
        /// </summary>
        T Voltage { get; }
        /// <summary>
        /// Gets the current.
        /// </summary>
        T Current { get; }
        /// <summary>
        /// Gets the position.
        /// </summary>
        float Position { get; }
    }

    /// <summary>
    /// A train summary adds own consumption and input power to the vehicle voltage, current and
    /// position.
    /// </summary>
    public interface ITrainSummary<T> : IVCSummary<T> where T : struct, IFormattable, IEquatable<T>
    {
        /// <summary>
        /// Gets the own consumption.
        /// </summary>
        T OwnConsumption { get; }
        /// <summary>
        /// Gets the power delivered.
        /// </summary>
        T InputPower { get; }
    }
}
