/*
 * Immutable point on a line section, given only by its position, which is also its text form.
 */
namespace dip
{
    internal class PointOnLineSection : IPointOnLineSection
    {
        public float Position { get; }

        public PointOnLineSection(float position)
        {
            Position = position;
        }

        public override string ToString()
        {
            return Position.ToString();
        }
    }
}
