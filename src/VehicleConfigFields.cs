/*
 * Keys for the vehicle CSV columns, mapped to labels in VehicleConfig.
 */
namespace dip
{
    public enum VehicleConfigFields
    {
        name, mass, maxSpeed, length, rotaryMassFactor, brakedWeight, brakes, axleCount,
        a, b, c, otherConsumptionCoeff
    }
}
