/*
 * Snapshot of a train within a simulation: its line section, the position along it, its speed and
 * its direction. Only Speed can change after construction. The copy constructors take everything
 * from another frame, and the third one overrides position and speed.
 */
namespace dip
{
    class TrainFrame : ITrainFrame
    {
        public Train Train { get; }

        public float Position { get; }

        public ILineSection Line { get; }

        public float Speed { get; set; }

        public TrackDirection Direction { get; }

        public TrainFrame(Train train, ILineSection lineSection, IPointOnLineSection linePosition, float speed,
            TrackDirection direction)
        {
            Train = train;
            // Only the numeric position is kept, not the point object.
            Position = linePosition.Position;
            Line = lineSection;
            Speed = speed;
            Direction = direction;
        }

        public TrainFrame(ITrainFrame frame)
        {
            Train = frame.Train;
            Position = frame.Position;
            Line = frame.Line;
            Speed = frame.Speed;
            Direction = frame.Direction;
        }

        public TrainFrame(ITrainFrame frame, float position, float speed)
        {
            Train = frame.Train;
            Position = position;
            Line = frame.Line;
            Speed = speed;
            Direction = frame.Direction;
        }
    }
}
