/*
 * Slot status: Waiting 1, Passed 2, Current 3; no member is zero.
 */
namespace Assets.Scripts.Mdl.PrayerTimes {
    public enum VakitState
    {
        Waiting=1,
        Passed=2,
        Current=3
    }
}
