/*
 * Sound play mode: play all or play one.
 */
namespace Lms.Elifba {
    public enum EbSoundPlayMode{
        PlayAll,PlayOne
    }
}
