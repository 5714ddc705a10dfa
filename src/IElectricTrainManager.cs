/*
 * Supplies a train's electrical frame for any given time from its train, timetable and begin and
 * end speed points on a line section; only the line section is read-only.
 */
using System;

namespace dip
{
    internal interface IElectricTrainManager<T> where T : struct, IFormattable, IEquatable<T>
    {
        IElectricTrainFrame<T> GetFrame(DateTime time);
        Train Train { get; set; }
        Timetable Timetable { get; set; }
        string Name { get; set; }
        ISpeedPoint BeginPoint { get; set; }
        ISpeedPoint EndPoint { get; set; }
        IElectrifiedLineSection<T> LineSection { get; }
    }
}
