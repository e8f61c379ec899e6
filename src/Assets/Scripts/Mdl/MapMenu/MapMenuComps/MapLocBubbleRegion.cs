/*
 * Placed on a map target to mark where its bubble points and to set the side and colour of the
 * bubble's title.
 */
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
  public class MapLocBubbleRegion : MonoBehaviour {
    public BubbleTextDirection direction;

    public Color textColor = Color.white;
  }
}
