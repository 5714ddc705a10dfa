/*
 * Extends a moving train frame with acceleration and the tractive force behind it.
 */
namespace dip
{
    public interface IAcceleratingTrainFrame : IMovingTrainFrame
    {
        float Acceleration { get; }
        float TractiveForce { get; }
    }
}
