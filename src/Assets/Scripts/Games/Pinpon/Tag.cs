/*
 * Object tags: six uppercase identifiers plus Ball, valued 0 to 6 in order.
 */
namespace Assets.Scripts.Games.Pinpon {
    public enum Tag {
        SOL_DUVAR,
        SAG_DUVAR,
        UST_DUVAR,
        ALT_DUVAR,
        SAG_RAKET,
        SOL_RAKET,
        Ball
    }
}
