/*
 * Represents one time step of a braking train. The braking force is capped at the train's maximum
 * for the current speed and added to the static line resistance, and the sum is divided by the
 * mass and by 1 plus the rotating-mass factor to get the deceleration. CreateNextFrame moves the
 * train by the mean speed over one unit step and returns another braking frame at full braking
 * force. The electrical model comes from the train's braking conversion.
 */
using System;
using SpiceSharp;
using SpiceSharp.Components;
using SpiceSharp.Circuits;
using SpiceSharp.Simulations;

namespace dip
{
    public class BrakingTrainFrame : MovingTrainFrame, IBrakingTrainFrame
    {
        /// <summary>
        /// Zpomalení vlaku.
        /// </summary>
        public float Deceleration { get; protected set; }

        /// <summary>
        /// Brzdná síla vlaku. Síla, která je v přírůstku tohoto snímku aplikována na vlak.
        /// </summary>
        public float BrakingForce { get; protected set; }

        public BrakingTrainFrame(IMovingTrainFrame frame) : base(frame)
            => initMembers(Train.GetMaxBrakingForce(Speed));

        public BrakingTrainFrame(IMovingTrainFrame frame, float position, float speed) : base(frame, position, speed)
            => initMembers(Train.GetMaxBrakingForce(Speed));

        public BrakingTrainFrame(float brakingForce, IMovingTrainFrame frame) : base(frame)
            => initMembers(brakingForce);

        /// <summary>
        /// Called after the base constructor, so Speed is this frame's speed.
        /// </summary>
        private void initMembers(float brakingForce)
        {
            BrakingForce = System.Math.Min(brakingForce, Train.GetMaxBrakingForce(Speed));
            var brakingAccn = (BrakingForce / Train.Mass);
            var resistiveAccn = (Line.ComputeStaticResistiveForce(this) / Train.Mass);

            // Both forces act against motion and add together. For example, with a braking force
            // of 100000 N, a resistance of 10000 N, a mass of 400000 and a factor of 0.1, the
            // result is (0.25 + 0.025) / 1.1 = 0.25.
            Deceleration = (brakingAccn + resistiveAccn) / (1 + Train.RotatingMassFactor);
        }
            
        public override IMovingTrainFrame CreateNextFrame()
        {
            // For example, speed 20 and deceleration 0.25 give an offset of 19.875 and a next
            // speed of 19.75; this method puts no lower bound on the speed.
            float deceleratedSpeed = (Speed - Deceleration / 2);
            float nextPosition = LineSection.AddOffset(Position, deceleratedSpeed, Direction);
            float nextSpeed = Speed - Deceleration;

            return new BrakingTrainFrame(this, nextPosition, nextSpeed);
        }

        /// <summary>
        /// Passes the capped braking force, not the requested one.
        /// </summary>
        public override IElectrical<T> ToElectrical<T>(string name)
            => Train.BrakingToElectrical<T>(Speed, BrakingForce, name);
    }
}
