/*
 * Entry animation choices and, separately, shake-style waiting animation choices for text
 * notifications.
 */
namespace Assets.Scripts.Games.Common.GameComps.GmTextNotifier {
    public enum GmtAnimType {
        None,
        Fade,
        Scale,
        FadeAndScale
    }
    public enum GmtWaitingAnimType {
        ShakePosition,
        ShakeRotation,
        ShakeScale,
        None
    }
}
