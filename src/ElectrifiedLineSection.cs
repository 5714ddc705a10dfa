/*
 * Extends a line section with its electrical configuration and the stationary devices that feed
 * it. MakeLongitudinalImpedance builds a two-pin subcircuit, LEFT–RIGHT, for the stretch between
 * two positions, scaling the specific longitudinal impedance by the distance. Utils.ExecuteByType
 * chooses between two builders: one uses a single resistor, and the other uses a resistor plus a
 * capacitor derived from the reactive part.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Generic.Math;
using SpiceSharp.Components;

namespace dip
{
    class ElectrifiedLineSection<T> : LineSection, IElectrifiedLineSection<T> where T : struct, IFormattable, IEquatable<T>
    {
        public IList<IStationaryDevice<T>> StationaryDevices { get; }
        public ElectroConfig<T> Config { get; }

        public ElectrifiedLineSection(LineSection track, ElectroConfig<T> config, IList<IStationaryDevice<T>> devices)
            : base(track)
        {
            Config = config;
            StationaryDevices = devices;
        }

        public ICircuitComponent MakeLongitudinalImpedance(float leftPosition, float rightPosition, string name)
        {
            if (!CheckPosition(leftPosition) || !CheckPosition(rightPosition))
            {
                throw new ArgumentOutOfRangeException("některá z pozic je mimo traťový úsek");
            }

            // The order of the positions does not matter. For example, 5.5 and 2.0 give 3.5.
            var dist = System.Math.Abs(leftPosition - rightPosition);
            Subcircuit subcircuit = new Subcircuit(name, "LEFT", "RIGHT");

            Utils.ExecuteByType<T>(
                () =>
            {
                Resistor resistor = new Resistor(name);
                resistor.RESresist.Set(dist * GenericMath.Convert<T, double>(Config.SpecificLongitudinalImpedance));
                resistor.Connect("LEFT", "RIGHT");

                subcircuit.Objects.Add(resistor);
            },
                () =>
                {
                    // This builder converts the specific impedance to Complex. The real part goes
                    // to a resistor from LEFT to MID, and the imaginary part is handled in the
                    // next step.
                    var imped = dist * GenericMath.Convert<T, Complex>(Config.SpecificLongitudinalImpedance);
                    Resistor resistor = new Resistor("R1", "LEFT", "MID", imped.Real);

                    // The reactance is turned into an inductance with L = X/(2πf); for example, X
                    // = 0.2 Ω at 50 Hz gives about 0.000637 H. Frequency.Value throws
                    // InvalidOperationException when the config has no frequency.
                    var c = Utils.InductanceToCapacity(imped.Imaginary / (2 * System.Math.PI * Config.Frequency.Value), Config.Frequency.Value);
                    Capacitor capacitor = new Capacitor("L1", "MID", "RIGHT", c);

                    subcircuit.Objects.Add(resistor, capacitor);
                });

            return subcircuit;
        }
    }
}
