/*
 * Names the fields of an AC substation configuration entry.
 */
namespace dip
{
    public enum ACSubStationConfigFields
    {
        position, uk, Sk, Sn
    }
}
