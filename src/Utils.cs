/*
 * Generic numeric helpers that let the same code serve real and complex element types: comparison
 * and magnitude by a type switch, complex-aware power, running sums, SpiceSharp resistor setup,
 * and sequence helpers that find the positions where a value changes and pick items at given
 * positions. Types the switches do not handle throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Generic.Math;
using MathNet.Numerics;
using MathNet.Numerics.RootFinding;
using MathNet.Numerics.LinearAlgebra.Complex;
using System.Linq.Expressions;
using System.Dynamic;
using SpiceSharp.Components;
using Complex = System.Numerics.Complex;

namespace dip
{
    public static class Utils
    {
        public static int CompareValues<T>(T left, T right)
        {
            // Types with IComparable<T> compare directly; otherwise complex values compare by
            // magnitude, so 3+4i and 5+0i compare as equal.
            if (left is IComparable<T> comparable)
                return comparable.CompareTo(right);
            switch (left)
            {
                case Complex32 leftComplex32:
                    return leftComplex32.Magnitude.CompareTo(GenericMath.Convert<T, Complex32>(right).Magnitude);
                case Complex leftComplex:
                    return leftComplex.Magnitude.CompareTo(GenericMath.Convert<T, Complex>(right).Magnitude);
            }
            throw new ArgumentException("nepodporovaný datový typ");
        }

        public static float Abs<T>(T value)
        {
            // Real inputs give their absolute value and complex inputs their magnitude, narrowed
            // to float; for example, 3-4i gives 5.
            switch (value)
            {
                case float valueFloat:
                    return Math.Abs(valueFloat);
                case double valueDouble:
                    return (float) Math.Abs(valueDouble);
                case Complex32 valueComplex32:
                    return valueComplex32.Magnitude;
                case Complex valueComplex:
                    return (float) valueComplex.Magnitude;
            }
            throw new ArgumentException("nepodporovaný datový typ");
        }

        public static List<int> GetIndicesOfAdjacentChanges<T>(this IEnumerable<T> enumerable)
        {
            var list = enumerable.ToList();
            // Index 0 is always present, so an empty or one-item input returns [0]. Example:
            // [5,5,7,7,3] gives change marks [F,T,F,T], which are shifted by one to give [0,2,4].
            var sequence = new List<int>(list.Count) {0};
            if (list.Count() > 1)
                sequence.AddRange
                (
                    list
                    .ForAdjacentItems((left, right) => !left.Equals(right))
                    .Select((difMark, index) => (difMark, index: index + 1))
                    .Where(indexedDif => indexedDif.difMark)
                    .Select(indexedDif => indexedDif.index)
                );
            return sequence;
        }

        public static List<T> GetItems<T>(this IEnumerable<T> enumerable, IList<int> indices)
        {
            // Keeps the items at the given positions. Indices out of range yield nothing and
            // repeated indices repeat the item. Example: [a,b,c,d] with [0,2] gives [a,c].
            return
            (
                from changeIndex in indices.AsParallel().AsOrdered()
                join speed in enumerable
                    .AsParallel()
                    .AsOrdered()
                    .Select((speed, index) => (index, speed))
                        on changeIndex equals speed.index
                select speed.speed
            ).ToList();
        }

        public static IEnumerable<TResult> ForAdjacentItems<T, TResult>(this IEnumerable<T> enumerable, Func<T, T, TResult> func)
        {
            var list = enumerable.ToList();
            // Example: [1,4,9] with (l, r) => r - l gives [3,5]; n items always give n-1 results.
            if (list.Count < 2)
            {
                throw new InvalidOperationException("kolekce musí obsahovat alespoň 2 prvky");
            }
            return list.GetRange(0, list.Count - 1).Zip(list.GetRange(1, list.Count -1), func);
        }

        public static void AddResistor(this Subcircuit subcircuit, Resistor resistor, double voltage, double power, params string[] nodes)
        {
            SetResistorByPower(resistor, voltage, power);
            resistor.Connect(nodes);
            subcircuit.Objects.Add(resistor);
        }

        public static void SetResistorByPower(Resistor resistor, double voltage, double power)
        {
            // R = V²/P, so 3000 V at 30000 W gives 300 Ω.
            resistor.RESresist.Set(voltage * voltage / power);
        }
    
        public static void ExecuteByType<T>(Action simple, Action complex)
        {
            // default(T) is boxed and matched by type; any other T, including Complex32, throws.
            switch (default(T))
            {
                case double valueDouble:
                    simple.Invoke();
                    return;
                case float valueFloat:
                    simple.Invoke();
                    return;
                case Complex valueComplex:
                    complex.Invoke();
                    return;
            }
            throw new InvalidOperationException("nepodporovaný datový typ");
        }

        public static T ComputePower<T>(T voltage, T current)
        {
            T power = default(T);
            ExecuteByType<T>
            (
                delegate
                {
                    power = GenericMath.Multiply(voltage, current);
                },
                delegate
                {
                    // Complex power takes the conjugate of the current: 100 V with 2+1i A gives
                    // 200-100i.
                    var conjCurrent = GenericMath.Convert<Complex, T>(Complex.Conjugate(GenericMath.Convert<T, Complex>(current)));
                    power = GenericMath.Multiply(voltage, conjCurrent);
                }
            );
            return power;
        }

        public static IEnumerable<T> CumulativeSum<T>(this IEnumerable<T> sequence)
        {
            // Lazy running totals that start from default(T): [1,2,3] yields 1, 3, 6, and an empty
            // input yields nothing.
            T sum = default;
            foreach (var item in sequence)
            {
                sum = GenericMath.Add(sum, item);
                yield return sum;
            }
        }

        public static double InductanceToCapacity(double inductance, double freq)
        {
            // Returns the negative capacitance whose impedance 1/(jωC) equals the inductor's jωL
            // at this frequency; 1 mH at 50 Hz gives about -0.0101.
            return (-1) / (inductance * Math.Pow(Math.PI * 2 * freq, 2));
        }
    }
}
