// Stand-in for the Generic.Math package, which no registry here serves: generic arithmetic and
// conversions for the numeric types that dip uses (float, double, System.Numerics.Complex,
// MathNet's Complex32), built once per type pair from System.Linq.Expressions.
using System;
using System.Linq.Expressions;

namespace Generic.Math
{
    public static class GenericMath
    {
        public static TTo Convert<TFrom, TTo>(TFrom value) => Converter<TFrom, TTo>.Convert(value);

        public static T Add<T>(T left, T right) => Operators<T, T>.Add(left, right);

        public static T Subtract<T>(T left, T right) => Operators<T, T>.Subtract(left, right);

        public static T Multiply<T>(T left, T right) => Operators<T, T>.Multiply(left, right);

        /// <summary>
        /// Multiplies a T by a TU, converted to T first; for example a Complex by a float.
        /// </summary>
        public static T MultiplyAlternative<T, TU>(T left, TU right) => Operators<T, TU>.Multiply(left, right);

        public static T DivideAlternative<T, TU>(T left, TU right) => Operators<T, TU>.Divide(left, right);

        private static class Converter<TFrom, TTo>
        {
            public static readonly Func<TFrom, TTo> Convert = make();

            private static Func<TFrom, TTo> make()
            {
                var value = Expression.Parameter(typeof(TFrom));
                return Expression.Lambda<Func<TFrom, TTo>>(Expression.Convert(value, typeof(TTo)), value).Compile();
            }
        }

        private static class Operators<T, TU>
        {
            public static readonly Func<T, TU, T> Add = make(Expression.Add);
            public static readonly Func<T, TU, T> Subtract = make(Expression.Subtract);
            public static readonly Func<T, TU, T> Multiply = make(Expression.Multiply);
            public static readonly Func<T, TU, T> Divide = make(Expression.Divide);

            private static Func<T, TU, T> make(Func<Expression, Expression, BinaryExpression> operation)
            {
                var left = Expression.Parameter(typeof(T));
                var right = Expression.Parameter(typeof(TU));
                return Expression.Lambda<Func<T, TU, T>>(
                    operation(left, Expression.Convert(right, typeof(T))), left, right).Compile();
            }
        }
    }
}
