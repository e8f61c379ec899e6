/*
 * Empty common base type for resource entries, with no state.
 */
namespace App.EvneMex
{
    public class BaseResDm
    {
        public BaseResDm()
        {
        }
    }
}
