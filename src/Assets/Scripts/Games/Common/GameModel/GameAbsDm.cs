using Assets.Scripts.Games.Common.GameModel.LevelModel;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.Common.GameModel
{
    /// <summary>
    /// Herhangi bir oyunun level yönetiminde kullanacağı ana abstract class
    /// </summary>
    public class GameAbsDm
    {
        public string gameName;
        public string title;

        /// <summary>
        /// levelleri staggeredLevel içerisinde grup grup tutar ve erişimini de index ile bu şekilde sağlamak gerekiyor .. 
        /// </summary>
        public bool hasStaggeredLevels;


        /// <summary>
        /// Only one current game data exists; SetCurrentLevel throws if none has been set.
        /// </summary>
        static GameAbsDm current;
        public static void ClearCurrent()
        {
            if (current != null)
            {
                current.Destroy();
                current = null;
            }
        }

        public static void SetCurrentDm(GameAbsDm dm)
        {
            // The data is initialized before it becomes current; the previous one is not destroyed
            // here, so call ClearCurrent first.
            dm.InitDm();
            current = dm;
        }
        public virtual void InitDm()
        {

        }

        public virtual void Destroy()
        {

        }

        public virtual List<LevelItemModel> GetLevelItemModels()
        {
            // The base returns null, so subclasses used for level selection must override it.
            return null;
        }

        public virtual void SetCurrLevel( LevelItemModel model)
        {

        }

        public static void SetCurrentLevel(LevelItemModel model)
        {
            current.SetCurrLevel(model);
        }

        public static GameAbsDm GetCurrent()
        {
            return current;
        }
    }

}
