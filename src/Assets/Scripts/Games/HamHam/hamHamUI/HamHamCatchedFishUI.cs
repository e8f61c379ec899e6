/*
 * Moves itself into the score panel's field holder and shows the current level's bite totals in
 * three labels: red and yellow combined, then purple, then green. If the holder has no
 * VerticalLayoutGroup, nothing changes and the UI stays where it is.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.HamHam.gameModel;

namespace Assets.Scripts.Games.HamHam.hamHamUI
{
	public class HamHamCatchedFishUI : MonoBehaviour
	{
		public TextMeshProUGUI fish_0_label;
		public TextMeshProUGUI fish_1_label;
		public TextMeshProUGUI fish_2_label;


		public void ShowIndicator(GameScorePanelView scorePanel,HamHamStageDm currentLevel)
		{
			var scorePanelTr = scorePanel.fieldsHolder.transform;
			var layout = scorePanelTr.GetComponent<VerticalLayoutGroup>();

			if(!layout)
			{
				return;
			}

			layout.childAlignment = TextAnchor.UpperCenter;
			
			var tr = this.transform;
			tr.SetParent(scorePanelTr);
			tr.gameObject.SetActive(true);
			// SetParent keeps the world scale by default, so local scale is reset to match the
			// panel's scale.
			tr.transform.localScale = Vector3.one;

			// The four keys must have been seeded by the stage's Reset; if they were not, the
			// indexer throws.
			var total_0_fish = currentLevel.biteCountMap[SeaAnimalName.YellowFish] + currentLevel.biteCountMap[SeaAnimalName.RedFish];
			var total_1_fish = currentLevel.biteCountMap[SeaAnimalName.PurpleFish];
			var total_2_fish = currentLevel.biteCountMap[SeaAnimalName.GreenFish];

			fish_0_label.text = total_0_fish.ToString();
			fish_1_label.text = total_1_fish.ToString();
			fish_2_label.text = total_2_fish.ToString();
		}
	}
}
