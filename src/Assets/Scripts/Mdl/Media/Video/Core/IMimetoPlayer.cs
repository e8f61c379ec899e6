/*
 * Video player contract: play or update scene media, set volume, stop, and expose the underlying
 * UniversalMediaPlayer.
 */
using App.EvneMex;
using UMP;

namespace Assets.Scripts.Mdl.Media.Video.Core {
    public interface IMimetoPlayer
    {
        void PlaySceneMedia(SceneResDm sceneNode);
        void UpdateSceneDm(SceneResDm sceneNode);
        void SetVolume(float val);
        void StopMedia();
        UniversalMediaPlayer GetPlayer();
    }
}
