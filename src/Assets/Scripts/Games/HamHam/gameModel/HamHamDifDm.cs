/*
 * Declares an empty model class that holds no fields and no behaviour.
 */
namespace Assets.Scripts.Games.HamHam.gameModel
{
    public class HamHamDifDm
    {
    }
}
