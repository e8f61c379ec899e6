using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;

namespace Assets.Scripts.Games.Okcu
{
    public class OkcuGameStageDm : LevelItemModel
    {
        /// <summary>
        /// <para>Seviye adı</para>
        /// </summary>
        public string name;
        /// <summary>
        /// Asset name loaded from the game_okcu_data bundle.
        /// </summary>
        public string levelPrefab;
        public string icon;
        /// <summary>
        /// seviyenin süresi sn
        /// </summary>
        public int timeLimit;
    }
}
