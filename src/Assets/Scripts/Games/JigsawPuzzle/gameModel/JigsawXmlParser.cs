/*
 * Builds the jigsaw game model, taking only the title from the group. It creates 36 stages with
 * icons YB01 to YB36 and difficulty rising in blocks of twelve, then selects the first stage.
 */
using App.EvneMex;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameModel;
using System;

namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    public class JigsawXmlParser : GameDataParserBase<JigsawDm>
    {
        public override GameAbsDm Parse(SceneGroupDm groupDm)
        {
            int trayCount = 36;
            var gameDm = new JigsawDm();
            gameDm.title = groupDm.title;

            for (var i = 0; i < trayCount; i++)
            {
                var index = i + 1;
                var textureFileName = index.ToString();
                // Pads single digits, so index 5 becomes 05.
                if (index < 10) textureFileName = "0" + textureFileName;
                var stageDm = new JigsawStageDm();
                // i / 12 + 1 gives 1 for stages 0 to 11, 2 for 12 to 23 and 3 for 24 to 35. The
                // clamp holds the result within 1 to 3.
                stageDm.difficulty = Math.Max(1, Math.Min(i / 12 + 1, 3));
                stageDm.index = i;
                stageDm.iconName = "YB" + textureFileName;
                gameDm.stageList.Add(stageDm);
            }
            gameDm.SetCurrLevel(gameDm.stageList.First());
            return gameDm;

        }
    }
}
