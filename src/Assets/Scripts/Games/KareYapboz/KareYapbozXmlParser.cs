/*
 * Builds the game model from fixed values and takes only the title from the group: 41 levels with
 * indices 0 to 40, icon names "01" to "41" and difficulty in three bands. It then selects the
 * first level.
 */
using App.EvneMex;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using System.Linq;
using System;

namespace Assets.Scripts.Games.KareYapboz {
    public class KareYapbozXmlParser : GameDataParserBase<KareYapbozDm> {
        public override GameAbsDm Parse(SceneGroupDm groupDm) {
            int totalCount = 41;

            int stepIndex = totalCount / 3;

            KareYapbozDm dm = new KareYapbozDm();

            dm.title = groupDm.title;

            for (int i = 0; i < totalCount; i++) {
                var id = i + 1;
                var text = id.ToString();
                if (id < 10) {
                    text = "0" + text;
                }
                KareYapbozStageDm level = new KareYapbozStageDm();
                // stepIndex is 13, so i from 0 to 12 gives 1, 13 to 25 gives 2, and 26 to 40 gives
                // 3; at i 39, i/13+1 reaches 4 and is clamped to 3.
                level.difficulty = Math.Max(1,Math.Min(i / stepIndex + 1, 3));
                level.index = i;
                level.iconName = text;
                dm.stageList.Add(level);
            }

            dm.SetCurrLevel(dm.stageList.First());

            return dm;
        }
    }
}
