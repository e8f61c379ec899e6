/*
 * Holds an integer x and y pair as a value type, copied on every assignment.
 */
namespace Assets.Scripts.Games.Labirent.LabirentModel
{
    public struct LbrPoint
    {
        public int x, y;

        public LbrPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
