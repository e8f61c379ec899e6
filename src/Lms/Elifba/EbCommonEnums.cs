/*
 * Declares an empty internal class with no members.
 */
namespace Lms.Elifba
{
    internal class EbCommonEnums
    {
    }
}
