/*
 * Sums a list of longitudinal losses into one total and formats it, with a timestamp, as one line
 * joined by the current culture's list separator.
 */
using Generic.Math;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace dip
{
    internal class LineSectionSummary<T> : ISummary<T>
        where T : struct, IFormattable, IEquatable<T>
    {
        public T TotalLoss { get; }

        public DateTime Time { get; }

        public LineSectionSummary(DateTime time, List<T> longitudinalLosses)
        {
            this.Time = time;
            // Folds from default(T), so an empty list gives default(T).
            this.TotalLoss = longitudinalLosses.Aggregate(default(T), GenericMath.Add);
        }

        public override string ToString()
        {
            // Hour, minute and second are not zero-padded, so 09:05:03 prints as 9:5:3.
            return string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, $"{Time.Hour}:{Time.Minute}:{Time.Second}", TotalLoss);
        }
    }
}
