/*
 * Named sound effects, keyed by the identifiers as written, numbered from zero in order.
 */
namespace Assets.Scripts.Mdl.Media.Sound {
    public enum EffectNames {
        Cevap,
        Buldu,
        Dogru,
        Kaybettin,
        Kazandin,
        Yanlis,
        Correct,
        YeniOyun
    }
}
