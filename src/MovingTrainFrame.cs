/*
 * Abstract base for one snapshot of a train on a line section, holding its position, speed,
 * direction, train and line. Subclasses supply CreateNextFrame, which builds the following
 * snapshot, and the electrical view. The Get methods copy the current state into a frame of
 * another motion kind, so callers can switch between accelerating, braking, constant and stopped
 * motion without losing position or speed.
 */
namespace dip
{
    public abstract class MovingTrainFrame : IMovingTrainFrame
    {
        public TrackDirection Direction { get; protected set; }
        public Train Train { get; protected set; }
        public float Position { get; set; }
        public float Speed { get; set; }
        public ILineSection Line { get; protected set; }

        public MovingTrainFrame(Train train, ILineSection lineSection, ISpeedPoint speedPoint, TrackDirection direction)
        {
            Line = lineSection;
            Direction = direction;
            Train = train;
            Position = speedPoint.Position;
            Speed = speedPoint.Speed;
        }

        /// <summary>
        /// Copies another frame's state. Train and Line are shared references, while Position and
        /// Speed are floats that the copy can change on its own.
        /// </summary>
        public MovingTrainFrame(IMovingTrainFrame movingTrain)
        {
            Line = movingTrain.Line;
            Direction = movingTrain.Direction;
            Train = movingTrain.Train;
            Position = movingTrain.Position;
            Speed = movingTrain.Speed;
        }

        public MovingTrainFrame(IMovingTrainFrame movingTrain, float position, float speed) : this(movingTrain)
        {
            Position = position;
            Speed = speed;
        }

        public MovingTrainFrame(float position, float speed, TrackDirection direction,
                        Train train, ILineSection track)

        {
            Line = track;
            Direction = direction;
            Train = train;
            Position = position;
            Speed = speed;
        }

        public IAcceleratingTrainFrame GetAccelerating()
        {
            return new AcceleratingTrainFrame(this);
        }

        public IBrakingTrainFrame GetBraking()
        {
            return new BrakingTrainFrame(this);
        }

        /// <summary>
        /// Chooses the frame kind from the line's static resistive force at this frame. A negative
        /// force gives a braking frame with the force negated, zero gives a drifting frame, and a
        /// positive force gives an accelerating frame with that force.
        /// </summary>
        public IMovingTrainFrame GetConst()
        {
            float rF = Line.ComputeStaticResistiveForce(this);
            if (rF < 0)
            {
                return new BrakingTrainFrame(-rF, this);
            }

            if (rF == 0)
            {
                return new DriftingTrainFrame(this);
            }

            return new AcceleratingTrainFrame(rF, this);
        }

        /// <summary>
        /// Returns a drifting copy with its speed forced to 0, so a standing train keeps its
        /// position.
        /// </summary>
        public IDriftingTrainFrame GetStopped()
        {
            var stoppedFrame = new DriftingTrainFrame(this);
            stoppedFrame.SetSpeed(0f);
            return stoppedFrame;
        }

        public abstract IMovingTrainFrame CreateNextFrame();
        public void SetSpeed(float speed) => Speed = speed;
        public void SetPosition(float position) => Position = position;
        public abstract IElectrical<T> ToElectrical<T>(string name) where T : struct, System.IEquatable<T>, System.IFormattable;
    }
}
