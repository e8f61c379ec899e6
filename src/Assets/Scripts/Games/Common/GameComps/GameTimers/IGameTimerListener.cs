/*
 * Timer callbacks: Tick receives a float time, and OnTimeOut signals that time has run out.
 */
namespace Assets.Scripts.Games.Common.GameComps.GameTimers {
    public interface IGameTimerListener {
        void Tick(float time);
        void OnTimeOut();
    }
}
