/*
 * A Toggle that, after the normal click handling, invokes onClick with the toggle's resulting isOn
 * value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameMenu
{
    public class LevelPaginationToggle : Toggle
    {

        public ToggleEvent onClick;
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (onClick != null)
            {
                onClick.Invoke(isOn);
            }
            
        }
    }
}
