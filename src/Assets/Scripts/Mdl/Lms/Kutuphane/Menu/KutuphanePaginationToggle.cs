/*
 * Toggle that, after the base click handling has updated isOn, raises its own onClick event with
 * the resulting value. KutuphaneMenuPaginationView listens to that event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.Kutuphane.Menu
{
    public class KutuphanePaginationToggle : Toggle
    {
        public Toggle.ToggleEvent onClick;

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);



            if (onClick != null)
                onClick.Invoke(this.isOn);

        }
    }
}
