/*
 * Represents one time step of a train under traction. From the previous frame it takes a tractive
 * force, caps it at the train's maximum for the current speed, and derives the acceleration from
 * the net force over the mass enlarged by the rotating-mass factor. CreateNextFrame advances
 * position and speed by one step and returns another accelerating frame. The train itself supplies
 * the electrical model for the chosen speed and force.
 */
using System;
using SpiceSharp;
using SpiceSharp.Components;
using SpiceSharp.Circuits;
using SpiceSharp.Simulations;

namespace dip
{
    public class AcceleratingTrainFrame : MovingTrainFrame, IAcceleratingTrainFrame
    {
        public float Acceleration { get; protected set; }
        public float TractiveForce { get; protected set; }

        public AcceleratingTrainFrame(IMovingTrainFrame frame) : base(frame) 
            => initMembers(Train.GetMaxTractiveForce(Speed));

        public AcceleratingTrainFrame(float acceleratingForce, IMovingTrainFrame frame) : base(frame) 
            => initMembers(acceleratingForce);

        public AcceleratingTrainFrame(IMovingTrainFrame frame, float position, float speed) : base(frame, position, speed)
            => initMembers(Train.GetMaxTractiveForce(Speed));

        /// <summary>
        /// Runs after the base constructor, so Speed already holds this frame's speed.
        /// </summary>
        private void initMembers(float tractiveForce)
        {
            // For example, a requested 200000 N with a maximum of 150000 N at this speed gives
            // 150000 N.
            TractiveForce = System.Math.Min(tractiveForce, Train.GetMaxTractiveForce(Speed));
            // If the resistive force exceeds the tractive force, the acceleration comes out
            // negative.
            Acceleration = (TractiveForce - Line.ComputeStaticResistiveForce(this)) / (Train.Mass * (1 + Train.RotatingMassFactor));
        }
            
        public override IMovingTrainFrame CreateNextFrame()
        {
            // Position advances by the mean speed over one unit step. For example, speed 10 and
            // acceleration 0.4 give an offset of 10.2 and a next speed of 10.4.
            float acceleratedSpeed = (Speed + Acceleration / 2);
            float nextPosition = LineSection.AddOffset(Position, acceleratedSpeed, Direction);
            float nextSpeed = Speed + Acceleration;

            // The next frame recomputes its force as the maximum at the new speed, not as this
            // frame's force.
            return new AcceleratingTrainFrame(this, nextPosition, nextSpeed);
        }

        public override IElectrical<T> ToElectrical<T>(string name)
        {
            return Train.AcceleratingToElectrical<T>(Speed, TractiveForce, name);
        }
    }
}
