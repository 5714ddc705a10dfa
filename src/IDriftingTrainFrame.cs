/*
 * A moving train frame that exposes only a deceleration, with no force value.
 */
namespace dip
{
    public interface IDriftingTrainFrame : IMovingTrainFrame
    {
        float Deceleration { get; }
    }
}
