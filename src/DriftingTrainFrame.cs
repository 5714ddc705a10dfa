/*
 * Represents one time step of a coasting train: no traction or braking force is applied, so the
 * only deceleration is the static line resistance divided by the train mass. CreateNextFrame moves
 * the train by its mean speed over one unit step and returns another coasting frame. For the
 * electrical model it uses the braking conversion with zero braking force.
 */
namespace dip
{
    class DriftingTrainFrame : MovingTrainFrame, IDriftingTrainFrame
    {
        /// <summary>
        /// Negativní tah vlaku vzniklý volným doběhem.
        /// </summary>
        public float Deceleration { get; protected set; }

        public DriftingTrainFrame(Train train, ILineSection lineSection, ISpeedPoint speedPoint, TrackDirection direction)
            : base(train, lineSection, speedPoint, direction) => initMembers();

        public DriftingTrainFrame(IMovingTrainFrame movingTrain) : base(movingTrain) => initMembers();

        public DriftingTrainFrame(IMovingTrainFrame movingTrain, float position, float speed) : base(movingTrain, position, speed) => initMembers();

        public DriftingTrainFrame(float position, float speed, TrackDirection direction, Train train, ILineSection track) 
            : base(position, speed, direction, train, track) => initMembers();

        /// <summary>
        /// For example, a resistance of 8000 N on a mass of 400000 gives 0.02 per step.
        /// </summary>
        private void initMembers() =>
            Deceleration = Line.ComputeStaticResistiveForce(this) / Train.Mass;

        /// <summary>
        /// For example, speed 15 and deceleration 0.02 give an offset of 14.99 and a next speed of
        /// 14.98.
        /// </summary>
        public override IMovingTrainFrame CreateNextFrame()
        {
            float deceleratedSpeed = (Speed - Deceleration / 2);
            float nextPosition = LineSection.AddOffset(Position, deceleratedSpeed, Direction);
            float nextSpeed = Speed - Deceleration;

            return new DriftingTrainFrame(this, nextPosition, nextSpeed);
        }

        public override IElectrical<T> ToElectrical<T>(string name)
            => Train.BrakingToElectrical<T>(Speed, 0, name);
    }
}
