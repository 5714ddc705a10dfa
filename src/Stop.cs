/*
 * Named stop at a position on a line section. Its text form is the name, not the position.
 */
namespace dip
{
    public class Stop : IPointOnLineSection
    {
        public string Name { get; }
        public float Position { get; }

        public Stop(string name, float position)
        {
            Name = name;
            Position = position;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
