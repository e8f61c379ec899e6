/*
 * Holds the crossword's game data: the shared stage model, plus the word pool and the language
 * parsed for it.
 */
using System.Collections.Generic;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using App.EvneMex;
using App.Dm;

namespace Assets.Scripts.Games.Crossword {
    public class CrosswordGameDm : GameBaseDm<CrosswordGameDm, CrosswordGameStageDm>
    {
        public List<WordNodeDm> wordSource;
        public RallarexLang gameLang;
    }
}
