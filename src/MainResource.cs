/*
 * Holds the objects one electrified line section works with: the section, its engines, wagons,
 * trainsets, train managers and simulator. The constructor sets only the line section, and the
 * other properties stay null until they are assigned.
 */
using System.Collections.Generic;

namespace dip
{
    internal class MainResource<T> where T : struct, System.IEquatable<T>, System.IFormattable
    {
        public IElectrifiedLineSection<T> LineSection { get; set; }
        public List<TractionUnit> Engines { get; set; }
        public List<Vehicle> Wagons { get; set; }
        public List<Train> Trainsets { get; set; }
        public List<IElectricTrainManager<T>> TrainManagers { get; set; }
        public IElectrifiedLineSectionSimulator<T> Simulator { get; set; }

        public MainResource(IElectrifiedLineSection<T> lineSection)
        {
            LineSection = lineSection;
        }
    }
}
