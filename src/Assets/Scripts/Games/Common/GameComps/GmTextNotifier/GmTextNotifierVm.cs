/*
 * Settings for one notifier message: the text, start and end callbacks that each run once, the
 * total duration, the show and hide animation lengths and types, and a waiting animation. The
 * defaults give a 3 s message with a 0.4 s fade in and a 0.3 s fade out.
 */
using System;

namespace Assets.Scripts.Games.Common.GameComps.GmTextNotifier
{
    public class GmTextNotifierVm
    {
        public string text;

        public Action onStart;
        public Action onEnd;

        /// <summary>
        /// Total time on screen, including the show and hide animations.
        /// </summary>
        public float duration = 3f;

        public float showDuration = 0.4f;
        public float hideDuration = 0.3f;

        public GmtAnimType showAnimType = GmtAnimType.Fade;
        public GmtAnimType hideAnimType = GmtAnimType.Fade;

        public GmtWaitingAnimType waitingAnimType = GmtWaitingAnimType.None;
    }

    public enum GmtWaitingAnimType
    {
        None = 0,
        ShakeRotation = 1,
        ShakeScale = 2
    }

    public enum GmtAnimType
    {
        NoAnim = 0,
        Fade = 1,
        Scale = 2,
        FadeAndScale = 3
    }
}
