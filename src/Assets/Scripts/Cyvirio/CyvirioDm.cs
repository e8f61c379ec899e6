/*
 * Empty data class in the Cyvirio namespace; it holds no state.
 */
namespace Assets.Scripts.Cyvirio {
    public class CyvirioDm {

    }
}
