/*
 * Lets any SmObject reference be tested as a bool, true when non-null.
 */
namespace Common.Core
{
    public class SmObject
    {
        public static implicit operator bool(SmObject exists) => exists != null;
    }
}
