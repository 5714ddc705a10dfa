/*
 * Names the configuration fields of a traction vehicle, including power, force and efficiency
 * settings.
 */
namespace dip
{
    public enum TractionVehicleConfigFields
    {
        maxPower, maxForce, motorEff, transmissionEff, k, regulatorEff, transformerEff, recuperating
    }
}
