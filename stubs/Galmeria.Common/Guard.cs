// Stand-in for Guard of the maker's common library (Galmeria.Common), which no registry serves:
// only the argument checks this project calls.
using System;
using System.Runtime.CompilerServices;

namespace Galmeria.Common.ValueObjects.Common
{
    /// <summary>
    /// Argument checks that throw on a broken rule.
    /// </summary>
    public static class Guard
    {
        public static class ThrowIf
        {
            public static class Argument
            {
                /// <summary>
                /// Throws ArgumentNullException when the value is null.
                /// </summary>
                public static void IsNull(object value, [CallerArgumentExpression(nameof(value))] string name = null)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException(name);
                    }
                }

                /// <summary>
                /// Throws ArgumentOutOfRangeException when the value is below min or above max.
                /// </summary>
                public static void OutOfRange(double value, double min, double max, string name)
                {
                    if (value < min || value > max)
                    {
                        throw new ArgumentOutOfRangeException(name, value, $"Must be from {min} to {max}.");
                    }
                }
            }
        }
    }
}
