/*
 * Models a vehicle's mechanical and auxiliary electrical behaviour from a shared VehicleConfig.
 * Construction derives the auxiliary power and the pneumatic braking force once. The
 * speed-dependent methods then give running resistance from a polynomial, and a braking force
 * equal to the smaller of the pneumatic and adhesion limits. GetOtherConsumption turns the
 * auxiliary power into a resistor plus a summary creator for circuit simulation.
 */
using System;
using System.Linq;
using Generic.Math;
using MathNet.Numerics;
using SpiceSharp.Components;
using Complex = System.Numerics.Complex;

namespace dip
{
    public class Vehicle
    {
        private readonly VehicleConfig config;
        protected float pneumaticBrakingForce;
        /// <summary>
        /// Coefficients for the two brake-block kinds; each is divided by
        /// Constants.StandardGravityAcceleration before the root search.
        /// </summary>
        public static readonly float[] a_bg = {2.145f, -0.0538f, 0.00078f, -0.0000536f};
        public static readonly float[] a_bgu = {2.137f, -0.0514f, 0.000832f, -0.00000604f};
        public static readonly float discBrakeFactor = 1.18f;
        public string Name => config.Name;
        public float Mass => config.Mass;
        public float MaxSpeed => config.MaxSpeed;
        public float Length => config.Length;
        public float RotaryMassFactor => config.RotaryMassFactor;
        public float BrakedWeight => config.BrakedWeight;
        public BrakeType Brakes => config.Brakes;
        public double NominalVoltage => config.NominalVoltage;
        public int AxleCount => config.AxleCount;
        public float OtherConsumption { get; private set; }
        public float[] ResistancePolynomial => config.ResistancePolynomial;
    
        public Vehicle(VehicleConfig config)
        {
            this.config = config;
            init();
        }

        /// <summary>
        /// Shares the other vehicle's config and recomputes the derived values from it.
        /// </summary>
        public Vehicle(Vehicle vehicle)
        {
            config = vehicle.config;
            init();
        }

        private void init()
        {
            OtherConsumption = config.OtherConsumptionCoeff * Mass * Constants.StandardGravityAcceleration;
            float pneumaticBrakingForce;
            switch (Brakes)
            {
                case BrakeType.none:
                    pneumaticBrakingForce = 0;
                    break;
                case BrakeType.brakeBlocksBg:
                    pneumaticBrakingForce = computeMaxBrakingForceBgx(a_bg);
                    break;
                case BrakeType.brakeBlocksBgu:
                    pneumaticBrakingForce = computeMaxBrakingForceBgx(a_bgu);
                    break;
                case BrakeType.discBrakes:
                    // Disc brakes skip the root search. Example: BrakedWeight 40000 with 4 axles
                    // gives 40000/1180·8 ≈ 271.2, stored as about 271186.
                    pneumaticBrakingForce = BrakedWeight / (1000 * discBrakeFactor) * AxleCount * 2;
                    break;
                default:
                    throw new ArgumentException("nedefinovaný typ brzd");
            }
            // The result of every branch is multiplied by 1000 before it is stored in the field.
            this.pneumaticBrakingForce = pneumaticBrakingForce * 1000;
        }

        /// <summary>
        /// Finds the root of a polynomial whose constant term is minus the braked weight share of
        /// one of sixteen per-axle positions, searched in [0, 100000], then scales back up by
        /// AxleCount·4·4.
        /// </summary>
        private float computeMaxBrakingForceBgx(float[] coeffs)
        {
            // Coefficients run in ascending powers for Evaluate.Polynomial, with the constant term
            // first; with 4 axles the divisor is 64000.
            var brakingCoefficients = new[] { -BrakedWeight / (1000d * AxleCount * 4 * 4) }
                .Concat(coeffs.Select(x => (double)x / Constants.StandardGravityAcceleration))
                .ToList();
            // The MathNet root finder searches [0, 100000] to 0.01 accuracy and throws if it does
            // not converge.
            return
                AxleCount * 4 * 4 *
                (float) FindRoots.OfFunction(
                    input => Evaluate.Polynomial(input, brakingCoefficients.ToArray()),
                    0, 100000, 0.01, 10000000
                );
        }

        protected virtual float GetMaxAdhesiveForce(float speed)
        {
            // At speed 0 the bracket is 7500/44 + 161 ≈ 331.5; at speed 10 it falls to 7500/80 +
            // 161 = 254.75.
            return Mass * 0.001f * Constants.StandardGravityAcceleration * (7500 / (3.6f * speed + 44) + 161);
        }

        public virtual float GetResistance(float speed)
        {
            // Coefficients are in ascending order: a=1000, b=10, c=2 at speed 10 give 1300.
            return (float) Evaluate.Polynomial(
                speed,
                ResistancePolynomial.Select(coef => (double)coef).ToArray()
            );
        }
    
        public virtual float GetMaxBrakingForce(float speed)
        {
            // The pneumatic limit is fixed at construction, while the adhesion limit shrinks as
            // speed rises.
            return Math.Min(pneumaticBrakingForce, GetMaxAdhesiveForce(speed)) ;
        }

        public virtual IVehicleElectrical<T> GetOtherConsumption<T>(string name) where T : struct, IEquatable<T>, IFormattable
        {
            // The resistor is sized to draw OtherConsumption at NominalVoltage. The summary
            // reports that power as own consumption, with a zero loss.
            var resistor = new Resistor(name);
            Utils.SetResistorByPower(resistor, NominalVoltage, OtherConsumption);
            Func<T, VehicleSummary<T>> func = voltage => new VehicleSummary<T>
            (
                voltage,
                GenericMath.Convert<float, T>(OtherConsumption),
                (_) => default
            );
            return new VehicleElectrical<T>(resistor, func);
        }
    }
}
