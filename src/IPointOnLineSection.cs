namespace dip
{
    /// <summary>
    /// Position is a float in the same units used by CheckPosition and the track indexer distance.
    /// </summary>
    public interface IPointOnLineSection
    {
        /// <summary>
        /// Train position along the line.
        /// </summary>
        float Position { get; }
    }

    /// <summary>
    /// Adds speed to a position, so speed profile entries and section ends share one shape.
    /// </summary>
    public interface ISpeedPoint : IPointOnLineSection
    {
        /// <summary>
        /// Train speed.
        /// </summary>
        float Speed { get; }
    }
}
