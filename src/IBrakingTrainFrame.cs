/*
 * Extends a moving train frame with deceleration and the braking force behind it.
 */
namespace dip
{
    public interface IBrakingTrainFrame : IMovingTrainFrame
    {
        float Deceleration { get; }
        float BrakingForce { get; }
    }
}
