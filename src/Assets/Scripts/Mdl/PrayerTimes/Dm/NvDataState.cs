/*
 * Data loading state: Idle, Progress, Failed or Ready.
 */
namespace Assets.Scripts.Mdl.PrayerTimes.Dm {
    public enum NvDataState {
        Idle,Progress,Failed,Ready
    }
}
