/*
 * A line-section state that can be summarized and computed asynchronously, with or without
 * recuperation.
 */
using System;
using System.Threading.Tasks;

namespace dip
{
    internal interface IElectrifiedLineSectionFrame<T> : ISummarizable<T>
        where T : struct, IEquatable<T>, IFormattable
    {
        Task ComputeAsync();
        Task ComputeNoRecuperationAsync();
    }
}
