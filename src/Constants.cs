/*
 * Shared constants: today's date at midnight as the simulation start, and standard gravity in
 * m/s².
 */
using System;

namespace dip
{
    public static class Constants
    {
        static public DateTime BeginTime => DateTime.Today;
        static public float StandardGravityAcceleration => 9.80665f;
    }
}
