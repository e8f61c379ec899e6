/*
 * Animated part proxy: open check, status change, and getting and setting the duration.
 */
using DG.Tweening;

namespace UITween {
    public interface IAniamtionPartProxy
    {
        bool IsObjectOpened();

        void ChangeStatus();

        void SetAniamtioDuration(float duration);
        float GetAnimationDuration();
    }
}
