/*
 * Names the fields of a DC substation configuration entry.
 */
namespace dip
{
    public enum DCSubstationConfigFields
    {
        position, A, uk, parallelRectifiers, Sk, Sn, rectifierCurrent
    }
}
