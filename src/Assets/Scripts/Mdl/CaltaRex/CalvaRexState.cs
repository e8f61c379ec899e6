/*
 * Three-phase state: Idle, Opening, Closed, with Idle as the default.
 */
namespace Assets.Scripts.Mdl.CaltaRex {
    public enum CalvaRexState
    {
        Idle,
        Opening,
        Closed
    }
}
