/*
 * Lists the brake kinds a vehicle can declare; Vehicle picks its braking-force formula by this
 * value.
 */
namespace dip
{
    public enum BrakeType
    {
        none,
        brakeBlocksBg,
        brakeBlocksBgu,
        discBrakes
    }
}
