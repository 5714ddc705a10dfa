// Stand-in for the SpiceSharp package, which no registry here serves: the operating point and the
// linear AC sweep, and the solution that they export.
using System;
using System.Linq;
using System.Numerics;
using SpiceSharp.Circuits;

namespace SpiceSharp.Simulations
{
    public interface ISimulation
    {
        event EventHandler<SimulationData> OnExportSimulationData;
    }

    public abstract class Simulation : ISimulation
    {
        public string Name { get; }

        public event EventHandler<SimulationData> OnExportSimulationData;

        protected Simulation(string name) => Name = name;

        internal abstract void Run(Netlist netlist);

        internal void Export(Netlist netlist) => OnExportSimulationData?.Invoke(this, new SimulationData(netlist));
    }

    /// <summary>
    /// DC operating point: capacitors are open and sources take their DC values.
    /// </summary>
    public class OP : Simulation
    {
        public OP(string name) : base(name)
        {
        }

        internal override void Run(Netlist netlist)
        {
            netlist.Solve(0);
            Export(netlist);
        }
    }

    /// <summary>
    /// Small-signal sweep: sources take their AC magnitudes at phase 0, nonlinear devices are
    /// linearised at the operating point.
    /// </summary>
    public class AC : Simulation
    {
        private readonly double[] frequencies;

        public AC(string name, string type, int points, double start, double stop) : base(name)
        {
            if (type != "lin")
            {
                throw new NotSupportedException($"{type}: only a linear sweep is supported");
            }
            frequencies = Enumerable.Range(0, points)
                .Select(i => points == 1 ? start : start + i * (stop - start) / (points - 1)).ToArray();
        }

        internal override void Run(Netlist netlist)
        {
            netlist.Solve(0);
            foreach (var frequency in frequencies)
            {
                netlist.Solve(2 * Math.PI * frequency, true);
                Export(netlist);
            }
        }
    }

    /// <summary>
    /// Reads node voltages of the solution being exported.
    /// </summary>
    public class SimulationData
    {
        private readonly Netlist netlist;

        internal SimulationData(Netlist netlist) => this.netlist = netlist;

        public double GetVoltage(string node) => GetPhasor(node).Real;

        public double GetVoltage(string positive, string negative) => GetPhasor(positive, negative).Real;

        public Complex GetPhasor(string node) => netlist.Voltage(node);

        public Complex GetPhasor(string positive, string negative) => netlist.Voltage(positive) - netlist.Voltage(negative);
    }
}
