/*
 * Point on a line section that also carries a speed, both fixed at construction.
 */
namespace dip
{
    internal class SpeedPoint : PointOnLineSection, ISpeedPoint
    {
        public float Speed { get; }

        public SpeedPoint(float position, float speed) : base(position)
        {
            Speed = speed;
        }
    }
}
