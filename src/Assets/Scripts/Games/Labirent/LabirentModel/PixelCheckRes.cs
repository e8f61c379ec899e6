/*
 * Pixel check result: Nothing -1, Path 1, Start 2, End 3.
 */
namespace Assets.Scripts.Games.Labirent.LabirentModel {
    public enum PixelCheckRes {
        Nothing = -1,
        Path = 1,
        Start=2,
        End = 3
    }
}
