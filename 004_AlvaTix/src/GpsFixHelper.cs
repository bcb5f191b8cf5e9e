/*
 * Maps a GPS fix description to the GpsFix enum.
 */
namespace AlvaTix
{
    public sealed class GpsFixHelper
    {
        public static GpsFix GpsFixFromString(string fix)
        {
            // Plus signs are removed first, so "3D Fix+" matches "3D Fix". Matching is otherwise
            // exact, and any unrecognised text gives NoFix.
            fix = fix.Replace("+", "");
            var gpsFix = GpsFix.NoFix;

            switch (fix)
            {
                case "No Fix":
                    gpsFix = GpsFix.NoFix;
                    break;
                case "2D Fix":
                    gpsFix = GpsFix.TwoD;
                    break;
                case "3D Fix":
                    gpsFix = GpsFix.ThreeD;
                    break;
                case "SBAS":
                    gpsFix = GpsFix.Sbas;
                    break;
                case "RTK":
                    gpsFix = GpsFix.Rtk;
                    break;
            }

            return gpsFix;
        }
    }
}
