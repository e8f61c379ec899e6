/*
 * One dot of a stage: position, order indexes, pin flag and found flag.
 */
using UnityEngine;

namespace Assets.Scripts.Games.NoktaBirlestirme.NBModel
{
  public class NBPoint
  {
    public int pinIndex;
    public int index;
    public int x;
    public int y;
    public bool pinPoint;
    internal bool found;
 
  }
}
