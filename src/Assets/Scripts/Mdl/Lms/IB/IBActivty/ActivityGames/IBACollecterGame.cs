/*
 * Collecting game. StartGame resets the count and progress bar, counts the DragGameObject children
 * and listens to the drag target's collision event. Each collision adds one to the count, updates
 * the "collected/total" label and the progress bar, and opens the win window when the count
 * reaches the total.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Assets.Scripts.Mdl.Lms.LmsActivity;
using Assets.Scripts.Mdl.Lms.LmsActivity.ActivityObjects;
using Assets.Scripts.App.Comp.ProgresBar;
using Assets.Scripts.Mdl.Lms.IB.IBActivty.ActivityGames;
using Assets.Scripts.Mdl.Lms.IB.IBActivty.ActivityGames.Core;

namespace Assets.Scripts.Mdl.Lms.IB.IBActivty.ActivityGames
{
	public class IBACollecterGame : MonoBehaviour, IIBAGame
	{
		public GameProgressBar progressBar;
		public Text collectedItemCountField;
		public Canvas winWindow;

		int startItemCount;
		int collectedItemCount;

		void Awake()	
		{

		}

		void Start()
		{
			
		}

		public void StartGame()
		{
			collectedItemCount = 0;
			progressBar.ProgressTo(0, true);
			var allItems = gameObject.GetComponentsInChildren<DragGameObject>();
			var dragTarget = gameObject.GetComponentInChildren<DragTargetGameObject>();
			dragTarget.collisionEvent.AddListener(OnItemCollected);

			// The total is fixed here, so items added later are not counted toward the win
			// condition.
			startItemCount = allItems.Count();
			collectedItemCountField.text = "0/" + startItemCount;
		}

		void OnItemCollected()
		{
			collectedItemCount++;

			collectedItemCountField.text = collectedItemCount + "/" + startItemCount;

			// The floats avoid integer division: 3 of 4 items gives 0.75, not 0.
			var progressVal = ((float) collectedItemCount / (float) startItemCount);
			progressBar.ProgressTo(progressVal, true);

			if (startItemCount == collectedItemCount) 
			{
				winWindow.gameObject.SetActive(true);
			}
		}
	}
}
