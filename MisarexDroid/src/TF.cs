/*
 * Enumerates BebasNeue as 0, Segoe as 1 and SegoeLight as 2.
 */
namespace Misarex.Droid
{
    public enum TF
    {
        BebasNeue = 0,
        Segoe,
        SegoeLight
    }
}
