namespace dip
{
    /// <summary>
    /// Keys for vehicle configuration values; a, b and c stand as named.
    /// </summary>
    public enum VehicleConfigFields
    {
        name, mass, maxSpeed, length, rotaryMassFactor, brakedWeight, brakes, axleCount, otherConsumptionCoeff, a, b, c
    }

    /// <summary>
    /// Keys for traction vehicle configuration, such as power and force limits, efficiencies and
    /// recuperating.
    /// </summary>
    public enum TractionVehicleConfigFields
    {
        maxPower, maxForce, motorEff, transmissionEff, k, regulatorEff, transformerEff, recuperating
    }
}
