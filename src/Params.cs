/*
 * Holds shared machining numbers in a static class: each field is a public, writable double that
 * is 0 until other code assigns it, so any reader sees whatever value was stored last.
 */
namespace SFCalc_App
{
    /// <summary>
    /// Default cutting values (DefaultValues) and machine limits (MachineProperties) kept in the data store.
    /// </summary>
    static class Params
    {
        public static double feedRate;
        public static double chipLoad;
        public static double spindleRPM;
        public static double spindlePower;
        public static double unitPower;
        public static double spindleEffic;
        public static double cutWidth;
        public static double cutDepth;
        public static double cutterDiam;
        public static double cuttingSpeed;
        /// <summary>
        /// The six fields from here on form three min and max range pairs, for RPM, feed and power.
        /// </summary>
        public static double minRPM;
        public static double maxRPM;
        public static double minFeed;
        public static double maxFeed;
        public static double minPower;
        public static double maxPower;
    }
}
