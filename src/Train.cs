/*
 * A train is an ordered list of vehicles, and its mass, length, speed limit and force limits are
 * aggregated over that list. For a given speed and demanded force it builds one SPICE subcircuit
 * with ports L and GND. Every traction unit's tractive or braking element and every vehicle's
 * other consumption are wired in parallel inside it. The subcircuit is returned with the matching
 * per-vehicle summary functions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dip
{
    public class Train
    {
        public string Name { get; set; }

        /// <summary>
        /// Mass-weighted mean: 80 at 1.1 and 40 at 1.05 give (88 + 42) / 120 ≈ 1.083. An empty
        /// trainset gives 0/0, which is NaN.
        /// </summary>
        public float RotatingMassFactor => Trainset.Aggregate(0f, (factor, x) => factor + x.Mass * x.RotaryMassFactor) / Mass;

        /// <summary>
        /// Enumerable.Min throws on an empty trainset.
        /// </summary>
        public float MaxSpeed => Trainset.Min(x => x.MaxSpeed);

        public float Mass => Trainset.Aggregate(0f, (mass, x) => mass + x.Mass);

        public float Length => Trainset.Aggregate(0f, (cumulatedLength, vehicle) => cumulatedLength + vehicle.Length);

        public IList<Vehicle> Trainset { get; protected set; }

        public Train(IList<Vehicle> trainset, string name)
        {
            Name = name;
            Trainset = trainset;
        }

        public virtual float GetMaxBrakingForce(float speed)
        {
            // Aggregate without a seed throws on an empty trainset.
            return Trainset.Select(vehicle => vehicle.GetMaxBrakingForce(speed)).Aggregate((force, sum) => force + sum);
        }

        public virtual float GetMaxTractiveForce(float speed)
        {
            try
            {
                // With no TractionUnit the unseeded Aggregate throws InvalidOperationException,
                // which is rethrown below as ArgumentException.
                return Trainset.OfType<TractionUnit>().Select((eng => eng.GetMaxTractiveForce(speed)))
                    .Aggregate((s1, s2) => s1 + s2);
            }
            catch (InvalidOperationException)
            {
                throw new ArgumentException("souprava nemá žádné hnací vozidlo");
            }
        }

        public virtual float GetTrainResistance(float speed)
        {
            return Trainset.Select(x => x.GetResistance(speed)).Aggregate((vehicle, sum) => vehicle + sum);
        }

        public virtual IElectrical<T> BrakingToElectrical<T>(float speed, float brakingForce, string name) where T : struct, IEquatable<T>, IFormattable
        {
            // Every traction unit brakes at the same fraction of its own maximum. The fraction is
            // taken against the train total, which includes pneumatic braking.
            var relativeBrakingForce = brakingForce / GetMaxBrakingForce(speed);
            var brIndex = 0;
            var loadIndex = 0;
            // The counters are captured by the lambdas and advance as the query runs. toElectrical
            // runs it once and ToList materialises it, so braking elements are named name + BR0,
            // BR1… and loads LOAD0, LOAD1… in trainset order. Null consumption results are
            // dropped.
            return toElectrical<T>(() =>
                    Trainset.OfType<TractionUnit>().Select(
                        engine => engine.ToBraking<T>(speed, relativeBrakingForce, name + $"BR{brIndex++}"))
                        .Concat(
                            Trainset.Select(vehicle => vehicle.GetOtherConsumption<T>($"LOAD{loadIndex++}")))
                    .Where(item => item != null)
                    .ToList(), name);
        }

        public virtual IElectrical<T> AcceleratingToElectrical<T>(float speed, float tractiveForce, string name) where T : struct, IEquatable<T>, IFormattable
        {
            // Traction elements are named TRAC0, TRAC1… without the train name as prefix.
            var relativeTractiveForce = tractiveForce / GetMaxTractiveForce(speed);
            var tracIndex = 0;
            var loadIndex = 0;
            return toElectrical<T>(() =>
                Trainset.OfType<TractionUnit>().Select(
                    engine => engine.ToTractive<T>(speed, relativeTractiveForce, $"TRAC{tracIndex++}"))
                    .Concat(
                        Trainset.Select(vehicle => vehicle.GetOtherConsumption<T>($"LOAD{loadIndex++}")))
                    .Where(item => item != null)
                    .ToList(), name);
        }

        private IElectrical<T> toElectrical<T>(Func<IEnumerable<IVehicleElectrical<T>>> func, string name) where T : struct, IFormattable, IEquatable<T>
        {
            var component = new SpiceSharp.Components.Subcircuit(name, new[] { "L", "GND" });
            var electricals = func();
            foreach (var electrical in electricals)
            {
                // Connecting every element to L and GND places them all in parallel across the
                // subcircuit ports.
                electrical.Component.Connect("L", "GND");
                component.Objects.Add(electrical.Component);
            }
            // Summary creators keep the same order as the components added above.
            var summaryFuncCollection = new List<Func<T, IVehicleSummary<T>>>(electricals.Select(
                    electrical => electrical.GetSummaryCreator()));
            return new TrainElectrical<T>(component, summaryFuncCollection);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
