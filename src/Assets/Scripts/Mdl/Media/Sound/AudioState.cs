/*
 * Audio playback lifecycle from Idle through Preparing, Playing and Paused to Finished.
 */
namespace Assets.Scripts.Mdl.Media.Sound {
    public enum AudioState {
        Idle,Preparing,Playing,Paused,Finished
    }
}
