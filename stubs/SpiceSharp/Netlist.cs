// Stand-in for the SpiceSharp package, which no registry here serves: the flattened circuit and its
// modified nodal analysis, solved by MathNet.Numerics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics.LinearAlgebra;
using SpiceSharp.Components;
using SpiceSharp.Diagnostics;

namespace SpiceSharp.Circuits
{
    /// <summary>
    /// The components of a circuit or a subcircuit.
    /// </summary>
    public class CircuitObjects : IEnumerable<ICircuitComponent>
    {
        private readonly List<ICircuitComponent> objects = new List<ICircuitComponent>();

        public void Add(params ICircuitComponent[] components) => objects.AddRange(components);

        public IEnumerator<ICircuitComponent> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A component placed in the flattened circuit: its node indices (-1 is ground), its branch
    /// current's index among the branches, and a diode's junction voltage between iterations.
    /// </summary>
    internal class Instance
    {
        public readonly CircuitComponent Component;
        public readonly int[] Nodes;
        public readonly int Branch;
        public double State;

        public Instance(CircuitComponent component, int[] nodes, int branch)
        {
            Component = component;
            Nodes = nodes;
            Branch = branch;
        }
    }

    /// <summary>
    /// A circuit with its subcircuits expanded: a subcircuit's pins stand for the nodes it is
    /// connected to, its other node names are its own.
    /// </summary>
    internal class Netlist
    {
        private const int maxIterations = 200;
        private readonly Dictionary<string, int> nodes = new Dictionary<string, int>();
        private readonly Dictionary<ICircuitComponent, int> branches = new Dictionary<ICircuitComponent, int>();
        private readonly List<Instance> instances = new List<Instance>();
        private Vector<Complex> solution;

        public Netlist(IEnumerable<ICircuitComponent> objects)
        {
            add(objects, name => name, "");
            if (instances.Count == 0)
            {
                throw new InvalidOperationException("the circuit has no components");
            }
        }

        private void add(IEnumerable<ICircuitComponent> objects, Func<string, string> outerName, string path)
        {
            foreach (CircuitComponent component in objects)
            {
                var connected = component.Nodes?.Select(outerName).ToArray()
                    ?? throw new InvalidOperationException($"{path}{component.Name}: pins not connected");
                if (component is Subcircuit subcircuit)
                {
                    var prefix = $"{path}{subcircuit.Name}/";
                    add(subcircuit.Objects, name =>
                    {
                        var pin = Array.IndexOf(subcircuit.Pins, name);
                        return pin >= 0 ? connected[pin] : name == "GND" ? name : prefix + name;
                    }, prefix);
                    continue;
                }
                var branch = -1;
                if (component.HasBranch)
                {
                    branch = branches.Count;
                    branches[component] = branch;
                }
                instances.Add(new Instance(component, connected.Select(node).ToArray(), branch));
            }
        }

        private int node(string name)
        {
            if (name == "GND")
            {
                return -1;
            }
            if (!nodes.TryGetValue(name, out var index))
            {
                nodes[name] = index = nodes.Count;
            }
            return index;
        }

        public Complex Voltage(string name) => name == "GND" ? 0 : solution[nodes[name]];

        public Complex BranchCurrent(ICircuitComponent source) => solution[nodes.Count + branches[source]];

        /// <summary>
        /// Solves at angular frequency omega; the DC operating point (ac false) iterates by
        /// Newton–Raphson while a nonlinear device takes part.
        /// </summary>
        public void Solve(double omega, bool ac = false)
        {
            for (var iteration = 0; iteration < maxIterations; iteration++)
            {
                var mna = new Mna(nodes.Count, branches.Count, omega, ac, solution);
                foreach (var instance in instances)
                {
                    instance.Component.Load(mna, instance);
                }
                var next = mna.Matrix.LU().Solve(mna.Rhs);
                if (next.Any(x => double.IsNaN(x.Real) || double.IsInfinity(x.Real) || double.IsNaN(x.Imaginary)))
                {
                    throw new InvalidOperationException("the circuit cannot be solved: singular matrix");
                }
                var converged = solution != null && !mna.Limited &&
                    next.Zip(solution, (x, y) => (x - y).Magnitude <= 1e-6 * Math.Max(x.Magnitude, y.Magnitude) + 1e-6).All(x => x);
                solution = next;
                if (ac || !mna.Nonlinear || converged)
                {
                    return;
                }
            }
            CircuitWarning.Warning(this, "the operating point does not converge");
        }
    }

    /// <summary>
    /// The system of one iteration: node rows first, then one row for each branch current. A
    /// voltage source's branch current flows from its positive node through it to its negative
    /// node; a current source's value enters its positive node.
    /// </summary>
    internal class Mna
    {
        public readonly Matrix<Complex> Matrix;
        public readonly Vector<Complex> Rhs;
        public readonly double Omega;
        public readonly bool Ac;
        public bool Nonlinear;
        public bool Limited;
        private readonly int nodeCount;
        private readonly Vector<Complex> previous;

        public Mna(int nodeCount, int branchCount, double omega, bool ac, Vector<Complex> previous)
        {
            this.nodeCount = nodeCount;
            this.previous = previous;
            Omega = omega;
            Ac = ac;
            Matrix = Matrix<Complex>.Build.Dense(nodeCount + branchCount, nodeCount + branchCount);
            Rhs = Vector<Complex>.Build.Dense(nodeCount + branchCount);
        }

        public void Add(int row, int column, Complex value)
        {
            if (row >= 0 && column >= 0)
            {
                Matrix[row, column] += value;
            }
        }

        public void AddRhs(int row, Complex value)
        {
            if (row >= 0)
            {
                Rhs[row] += value;
            }
        }

        public void AddAdmittance(int left, int right, Complex admittance)
        {
            Add(left, left, admittance);
            Add(right, right, admittance);
            Add(left, right, -admittance);
            Add(right, left, -admittance);
        }

        /// <summary>
        /// Adds a branch that holds V(positive) - V(negative) at value; returns the branch row.
        /// </summary>
        public int AddVoltageBranch(Instance instance, Complex value)
        {
            var row = nodeCount + instance.Branch;
            int positive = instance.Nodes[0], negative = instance.Nodes[1];
            Add(positive, row, 1);
            Add(negative, row, -1);
            Add(row, positive, 1);
            Add(row, negative, -1);
            AddRhs(row, value);
            return row;
        }

        /// <summary>
        /// The previous iteration's voltage of a node; 0 before the first.
        /// </summary>
        public double Voltage(int node) => node < 0 || previous == null ? 0 : previous[node].Real;
    }
}
