// Stand-in for the SpiceSharp package, which no registry here serves: the warnings of a
// simulation.
using System;

namespace SpiceSharp.Diagnostics
{
    public class WarningArgs : EventArgs
    {
        public string Message { get; }

        public WarningArgs(string message) => Message = message;
    }

    public static class CircuitWarning
    {
        public static event EventHandler<WarningArgs> WarningGenerated;

        internal static void Warning(object sender, string message)
            => WarningGenerated?.Invoke(sender, new WarningArgs(message));
    }
}
