// Stand-in for the SpiceSharp package, which no registry here serves: the components that dip puts
// in its circuits, each loading its part of the modified nodal analysis.
using System;
using System.Numerics;
using SpiceSharp.Circuits;

namespace SpiceSharp.Components
{
    public interface ICircuitComponent
    {
        void Connect(params string[] nodes);
    }

    public abstract class CircuitComponent : ICircuitComponent
    {
        public string Name { get; }
        internal string[] Nodes { get; private set; }
        private readonly int pinCount;

        protected CircuitComponent(string name, int pinCount, string[] nodes)
        {
            Name = name;
            this.pinCount = pinCount;
            if (nodes.Length > 0)
            {
                Connect(nodes);
            }
        }

        public void Connect(params string[] nodes)
        {
            if (nodes.Length != pinCount)
            {
                throw new ArgumentException($"{Name}: {pinCount} pins expected");
            }
            Nodes = nodes;
        }

        internal virtual bool HasBranch => false;

        internal virtual void Load(Mna mna, Instance instance)
        {
        }
    }

    public class Resistor : CircuitComponent
    {
        public Parameter RESresist { get; } = new Parameter(0);

        public Resistor(string name) : base(name, 2, new string[0])
        {
        }

        public Resistor(string name, string positive, string negative, double resistance) : base(name, 2, new[] { positive, negative })
            => RESresist.Set(resistance);

        /// <summary>
        /// An infinite resistance is an open branch.
        /// </summary>
        internal override void Load(Mna mna, Instance instance)
            => mna.AddAdmittance(instance.Nodes[0], instance.Nodes[1], 1 / RESresist.Value);
    }

    /// <summary>
    /// Open at DC, admittance jωC in AC.
    /// </summary>
    public class Capacitor : CircuitComponent
    {
        private readonly double capacitance;

        public Capacitor(string name, string positive, string negative, double capacitance) : base(name, 2, new[] { positive, negative })
            => this.capacitance = capacitance;

        internal override void Load(Mna mna, Instance instance)
            => mna.AddAdmittance(instance.Nodes[0], instance.Nodes[1], new Complex(0, mna.Omega * capacitance));
    }

    public class Voltagesource : CircuitComponent
    {
        public Parameter VSRCdcValue { get; } = new Parameter(0);
        public Parameter VSRCacMag { get; } = new Parameter(0);

        public Voltagesource(string name) : base(name, 2, new string[0])
        {
        }

        public Voltagesource(string name, string positive, string negative, double dcValue) : base(name, 2, new[] { positive, negative })
            => VSRCdcValue.Set(dcValue);

        internal override bool HasBranch => true;

        internal override void Load(Mna mna, Instance instance)
            => mna.AddVoltageBranch(instance, mna.Ac ? VSRCacMag.Value : VSRCdcValue.Value);

        /// <summary>
        /// The current from the positive node through the source to the negative node.
        /// </summary>
        public double GetCurrent(Circuit circuit) => GetComplexCurrent(circuit).Real;

        public Complex GetComplexCurrent(Circuit circuit) => circuit.Netlist.BranchCurrent(this);
    }

    /// <summary>
    /// Its value enters the circuit at the positive node and leaves it at the negative one.
    /// </summary>
    public class Currentsource : CircuitComponent
    {
        public Parameter ISRCdcValue { get; } = new Parameter(0);
        public Parameter ISRCacMag { get; } = new Parameter(0);

        public Currentsource(string name, string positive, string negative, double dcValue) : base(name, 2, new[] { positive, negative })
            => ISRCdcValue.Set(dcValue);

        internal override void Load(Mna mna, Instance instance)
        {
            var value = mna.Ac ? ISRCacMag.Value : ISRCdcValue.Value;
            mna.AddRhs(instance.Nodes[0], value);
            mna.AddRhs(instance.Nodes[1], -value);
        }
    }

    /// <summary>
    /// V(positive) - V(negative) = gain * (V(controlPositive) - V(controlNegative)).
    /// </summary>
    public class VoltageControlledVoltagesource : CircuitComponent
    {
        private readonly double gain;

        public VoltageControlledVoltagesource(string name, string positive, string negative,
            string controlPositive, string controlNegative, double gain)
            : base(name, 4, new[] { positive, negative, controlPositive, controlNegative })
            => this.gain = gain;

        internal override bool HasBranch => true;

        internal override void Load(Mna mna, Instance instance)
        {
            var row = mna.AddVoltageBranch(instance, 0);
            mna.Add(row, instance.Nodes[2], -gain);
            mna.Add(row, instance.Nodes[3], gain);
        }
    }

    public class DiodeModel
    {
        public string Name { get; }
        internal double SaturationCurrent { get; } = 1e-14;
        internal double EmissionCoefficient { get; } = 1;

        public DiodeModel(string name) => Name = name;
    }

    /// <summary>
    /// Shockley diode from anode to cathode with a tiny conductance across the junction.
    /// </summary>
    public class Diode : CircuitComponent
    {
        // k·T/q at 27 °C.
        private const double thermalVoltage = 1.380649e-23 * 300.15 / 1.602176634e-19;
        private const double minConductance = 1e-12;
        private DiodeModel model;

        public Diode(string name) : base(name, 2, new string[0])
        {
        }

        public void SetModel(DiodeModel model) => this.model = model;

        /// <summary>
        /// Newton–Raphson companion model at the operating point; in AC only its conductance.
        /// </summary>
        internal override void Load(Mna mna, Instance instance)
        {
            int anode = instance.Nodes[0], cathode = instance.Nodes[1];
            var nVt = model.EmissionCoefficient * thermalVoltage;
            if (!mna.Ac)
            {
                mna.Nonlinear = true;
                instance.State = limit(mna.Voltage(anode) - mna.Voltage(cathode), instance.State, nVt, mna);
            }
            var vd = instance.State;
            var exp = Math.Exp(vd / nVt);
            var conductance = model.SaturationCurrent * exp / nVt;
            mna.AddAdmittance(anode, cathode, conductance + minConductance);
            if (!mna.Ac)
            {
                var equivalentCurrent = model.SaturationCurrent * (exp - 1) - conductance * vd;
                mna.AddRhs(anode, -equivalentCurrent);
                mna.AddRhs(cathode, equivalentCurrent);
            }
        }

        /// <summary>
        /// Junction voltage limiting: above the critical voltage a forward step grows only
        /// logarithmically, so that kilovolt sources converge.
        /// </summary>
        private double limit(double next, double previous, double nVt, Mna mna)
        {
            var critical = nVt * Math.Log(nVt / (Math.Sqrt(2) * model.SaturationCurrent));
            if (next <= critical || Math.Abs(next - previous) <= 2 * nVt)
            {
                return next;
            }
            mna.Limited = true;
            if (previous <= 0)
            {
                return nVt * Math.Log(next / nVt);
            }
            var argument = 1 + (next - previous) / nVt;
            return argument > 0 ? previous + nVt * Math.Log(argument) : critical;
        }
    }

    /// <summary>
    /// A group of components between pins; the pins stand for the nodes that Connect gives, in
    /// order, and any other node name is local to each subcircuit.
    /// </summary>
    public class Subcircuit : CircuitComponent
    {
        public CircuitObjects Objects { get; } = new CircuitObjects();
        internal string[] Pins { get; }

        public Subcircuit(string name, params string[] pins) : base(name, pins.Length, new string[0])
            => Pins = pins;
    }
}
