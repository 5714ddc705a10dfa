using System;
using System.Numerics;
using Generic.Math;
using SpiceSharp.Components;
using SpiceSharp.Circuits;

namespace dip
{
    /// <summary>
    /// Links a train's timetable to an electrified line section and produces its electrical frames.
    /// </summary>
    class ElectricTrainManager<T> : IElectricTrainManager<T> where T : struct, IFormattable, IEquatable<T>
    {
        /// <summary>
        /// Jízdní řád vlaků.
        /// </summary>
        public Timetable Timetable { get; set; }
        /// <summary>
        /// Vlak obsahující vstup do simulace.
        /// </summary>
        public Train Train { get; set; }
        /// <summary>
        /// Název.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Úvodní bod jízdy po tratovém úseku.
        /// </summary>
        public ISpeedPoint BeginPoint { get; set; }
        /// <summary>
        /// Bod ukončení jízdy po tratovém úseku.
        /// </summary>
        public ISpeedPoint EndPoint { get; set; }

        /// <summary>
        /// Elektrizovaný tratový úsek, po kterém vlak jede.
        /// </summary>
        public IElectrifiedLineSection<T> LineSection { get; }

        public ElectricTrainManager(string name, IElectrifiedLineSection<T> lineSection)
        {
            Name = name;
            LineSection = lineSection;
        }

        /// <summary>
        /// Returns null when the timetable has no frame for this time, such as before departure or
        /// after arrival. Callers must skip such trains.
        /// </summary>
        public IElectricTrainFrame<T> GetFrame(DateTime time)
        {
            // Timetable must be set before the first call.
            var movingTrainFrame = Timetable.GetFrame(time);
            if (movingTrainFrame == null)
            {
                return null;
            }
            return new ElectricTrainFrame<T>(movingTrainFrame, LineSection.Config, Name);
        }

        public override string ToString()
            => Name;
    }
}
