/*
 * Quality levels of a GPS position fix, from none to RTK.
 */
namespace AlvaTix
{
    public enum GpsFix
    {
        NoFix,
        TwoD,
        ThreeD,
        Sbas,
        Rtk,
    }
}
