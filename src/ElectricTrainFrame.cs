/*
 * Adds an electrical view to a moving train frame for one simulation time. ToComponent asks the
 * moving frame for its electrical model, stores it and returns its circuit component. GetSummary
 * later uses that stored model with the VoltageCurrent filled in after the simulation, so
 * ToComponent must be called first. Position and Line pass through to the moving frame, and File
 * is built from the name given at construction.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Generic.Math;
using SpiceSharp.Circuits;
using SpiceSharp.Components;

namespace dip
{
    class ElectricTrainFrame<T> : IElectricTrainFrame<T> where T : struct, IEquatable<T>, IFormattable
    {
        public IMovingTrainFrame MovingTrainFrame { get; protected set; }
        public VoltageCurrent<T> VoltageCurrent { get; set; }

        public float Position => MovingTrainFrame.Position;

        public ILineSection Line => MovingTrainFrame.Line;

        public ElectroConfig<T> LineConfig { get; }

        /// <summary>
        /// Null until ToComponent runs and replaced on each call; GetSummary throws
        /// NullReferenceException while it is still null.
        /// </summary>
        private IElectrical<T> electrical;
        private string name;
        public string File => $"{name}.csv";

        private static readonly List<string> labels = new List<string> { "cas", "pozice", "napeti", "proud", "ztraty", "vlastniSpotr", "prikon" };
        public IList<string> Labels => ElectricTrainFrame<T>.labels;

        public ElectricTrainFrame(IMovingTrainFrame movingTrainFrame, ElectroConfig<T> lineConfig, string name)
        {
            this.MovingTrainFrame = movingTrainFrame;
            this.LineConfig = lineConfig;
            this.name = name;
        }

        public ISummary<T> GetSummary(DateTime time)
            => electrical.GetSummaryCreator()(time, Position, VoltageCurrent);

        /// <summary>
        /// The parameter names the circuit component; the name field set in the constructor is used
        /// only for File.
        /// </summary>
        public ICircuitComponent ToComponent(string name)
        {
            electrical = MovingTrainFrame.ToElectrical<T>(name);
            return electrical.Component;
        }
    }
}
