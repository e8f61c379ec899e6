/*
 * Game model holding the stage list; the parser flips every point's y against IMG_HEIGHT.
 */
using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.NoktaBirlestirme.NBModel
{
  public class NoktaBirlestirmeDm : GameBaseDm<NoktaBirlestirmeDm, NoktaBirlestirmeStageDm>
  {
    public const int IMG_WIDTH = 800;
    public const int IMG_HEIGHT = 600;
  }
}
