/*
 * Stage model for one picture: image names, colours and the ordered point list, with helpers that
 * reset progress and measure how many pin points have been found.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;

namespace Assets.Scripts.Games.NoktaBirlestirme.NBModel
{
  public class NoktaBirlestirmeStageDm : LevelItemModel
  {

    
    internal string fillImg;
    internal string emptyImg;

     internal Color dotColor;
     internal  Color visitedDotColor;
    internal Color lineColor;
     internal Color textColor;
    public List<NBPoint> points;

    private List<NBPoint> _pinPoints;
    
    public NoktaBirlestirmeStageDm()
    {
      this.points = new List<NBPoint>();
    }

     
    /// <summary>
    /// Clears every found flag so that a restarted stage begins with no progress.
    /// </summary>
    public void PrepareStageModel()
    {
      foreach (NBPoint point in points)
      {
        point.found = false;
      }
    }
    /// <summary>
    /// Filters the pin points on the first call and caches them, so points added to the list after
    /// that call are not seen here.
    /// </summary>
    public List<NBPoint> GetPinPoints()
    {
      if (_pinPoints == null)
      {
        _pinPoints = points.Where(x=>x.pinPoint).ToList();
      }

      return _pinPoints;
    }
    public int GetFoundPointCount()
    {
      return points.Where(x => x.found && x.pinPoint).Count();
    }
    /// <summary>
    /// Divides found pins plus one by all pins, so 10 pins with 3 found gives 0.4; numerator is at
    /// least 1, so with no pins the float division gives infinity.
    /// </summary>
    public float GetCompletedRatio()
    {
      var totalCount = GetPinPoints().Count();
      var ret = (points.Where(x => x.found && x.pinPoint).Count()+1) / (float) totalCount;
      return ret;
    }
  }
}
