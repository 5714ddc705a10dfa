/*
 * Runs a line-section simulation asynchronously and reports progress as integers.
 */
using System;
using System.Threading.Tasks;

namespace dip
{
    internal interface IElectrifiedLineSectionSimulator<T> where T : struct, IEquatable<T>, IFormattable
    {
        Task SimulateAsync(IProgress<int> progress);
    }
}
