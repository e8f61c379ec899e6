// Stand-in for UMP's player event manager (Universal Media Player): the listener events a player raises.
using System;

namespace UMP
{
    public class PlayerEventManager
    {
        public event Action<int, int> PlayerPreparedListener;
        public event Action PlayerPlayingListener;
        public event Action PlayerPausedListener;
        public event Action PlayerStoppedListener;
        public event Action<long> PlayerTimeChangedListener;
        public event Action<float> PlayerPositionChangedListener;
        public event Action PlayerEndReachedListener;
        public event Action PlayerEncounteredErrorListener;

        public void RemoveAllEvents()
        {
            PlayerPreparedListener = null;
            PlayerPlayingListener = null;
            PlayerPausedListener = null;
            PlayerStoppedListener = null;
            PlayerTimeChangedListener = null;
            PlayerPositionChangedListener = null;
            PlayerEndReachedListener = null;
            PlayerEncounteredErrorListener = null;
        }

        internal void RaisePrepared(int width, int height) => PlayerPreparedListener?.Invoke(width, height);
        internal void RaisePlaying() => PlayerPlayingListener?.Invoke();
        internal void RaisePaused() => PlayerPausedListener?.Invoke();
        internal void RaiseStopped() => PlayerStoppedListener?.Invoke();
        internal void RaiseTimeChanged(long time) => PlayerTimeChangedListener?.Invoke(time);
        internal void RaisePositionChanged(float position) => PlayerPositionChangedListener?.Invoke(position);
        internal void RaiseEndReached() => PlayerEndReachedListener?.Invoke();
        internal void RaiseEncounteredError() => PlayerEncounteredErrorListener?.Invoke();
    }
}
