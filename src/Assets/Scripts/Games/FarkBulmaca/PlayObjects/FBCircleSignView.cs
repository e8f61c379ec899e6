/*
 * Animates the Image on its own GameObject from empty to full fill over 1.7 seconds when it
 * starts; FBImageView.PartFoundAction places it over a found part.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.Games.FarkBulmaca.PlayObjects
{
    public class FBCircleSignView : MonoBehaviour
    {
        public Image img;
        void Start()
        {
            img = GetComponent<Image>();
            img.fillAmount = 0;
            img.DOFillAmount(1, 1.7f);


        }
    }
}
