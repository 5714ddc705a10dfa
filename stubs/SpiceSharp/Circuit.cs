// Stand-in for the SpiceSharp package, which no registry here serves: a small circuit solver by
// modified nodal analysis, with only the members that dip calls.
using System;
using SpiceSharp.Circuits;
using SpiceSharp.Simulations;

namespace SpiceSharp
{
    /// <summary>
    /// A value of a component, such as a resistance or a source's DC value or AC magnitude.
    /// </summary>
    public class Parameter
    {
        public double Value { get; private set; }

        public Parameter(double value) => Value = value;

        public void Set(double value) => Value = value;
    }

    /// <summary>
    /// The components of a circuit; node "GND" is ground.
    /// </summary>
    public class Circuit
    {
        public CircuitObjects Objects { get; } = new CircuitObjects();

        /// <summary>
        /// The flattened circuit with its latest solution.
        /// </summary>
        internal Netlist Netlist { get; private set; }

        /// <summary>
        /// Throws when the circuit cannot be solved, for example when a component's pins are not
        /// all connected.
        /// </summary>
        public void Check() => Netlist = new Netlist(Objects);

        public void Simulate(ISimulation simulation)
        {
            Check();
            ((Simulation)simulation).Run(Netlist);
        }
    }
}
