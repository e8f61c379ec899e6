/*
 * Lists the sound effect cues for brick, paddle, ball, bullet and power events.
 */
namespace Assets.Scripts.Games.BrickBreaker {
    public enum BrickBreakerSFX {
        BrickHit,
        BrickExplosion, 
        PowerUp,
        PowerDown,
        BulletFire,
        BallSpeedDown,
        BallSpeedUp,
        BallThrown,
        BallFall,
        PaddleHit
    }
}
