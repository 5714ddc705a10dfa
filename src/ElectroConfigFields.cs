/*
 * Names the fields of the electrical line configuration, such as voltages and frequency.
 */
namespace dip
{
    public enum ElectroConfigFields
    {
        nominalVoltage, substationVoltage, maxVoltage, minVoltage, frequency, specificResistance, specificReactance
    }
}
