/*
 * Access mode, with NotSet as the zero default, then Accessible, Blocked and SemiBlocked.
 */
namespace Lms.Dm{
    public enum AccessibleMode{
        NotSet,
        Accessible,
        Blocked,
        SemiBlocked
    }
}
