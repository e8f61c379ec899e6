/*
 * Map menu button kind: Lms, Game or Link.
 */
namespace Assets.Scripts.Mdl.MapMenu {
    public enum MapMenuButtonType {
        Lms,Game,Link
    }
}
