using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameScoreView
{
    /// <summary>
    /// oyundaki coinlerin gösterimi .. 
    /// biriken coinlerin artıyormuş gibi anime etmesi.. 
    /// iki label 
    /// eski değer label  : 20 
    /// yeni değer label : +5
    /// 
    /// +5değeri yavaş artarak büyüsün bir süre ekranda kalsın 
    /// değer de artsın eski değer ile  90. saniye de 2sn den 100 olsun ve +5 yokolsun 
    /// 
    /// </summary>
    public class CoinCountView : MonoBehaviour
    {
        public Text label;
        public Text newCountLabel;
        int incCount;
        int totalCount;
        int newValue;

        public void SetValues(int oldValue, int newValue)
        {
            gameObject.SetActive(true);
            this.newValue = newValue;
            label.text = oldValue.ToString();
            incCount = oldValue;
            // totalCount is the target the counter climbs to, e.g. old 20 plus new 5 gives 25.
            totalCount = oldValue + newValue;
            // With zero or negative gain no animation runs and the label stays at the old value.
            if (newValue > 0)
            {
                newCountLabel.text = " +" + newValue.ToString();
                StartCoroutine(AnimateNewValue());
            }

        }

        public IEnumerator AnimateNewValue ()
        {
            yield return new WaitForSeconds(2);
            // The counter starts 2 s after this call, so ticking begins about 4 s after SetValues,
            // at one step every 0.1 s.
            StartCoroutine(IncreaseTextValue());
            yield return new WaitForSeconds(1);
            newCountLabel.GetComponent<CanvasGroup>().DOFade(1, 1.5f);
            // The font grows by one point per frame until it reaches 60.
            while (newCountLabel.fontSize < 60)
            {
                newCountLabel.fontSize++;
                yield return null;
            }

            yield return new WaitForSeconds(1);
            newCountLabel.GetComponent<CanvasGroup>().DOFade(0, 0.7f);
        
        }

        public IEnumerator IncreaseTextValue ()
        {
            yield return new WaitForSeconds(2);
            while ( incCount < totalCount ) {
                incCount++;
                label.text = incCount.ToString();
                yield return new WaitForSeconds(0.1f);
            }
        }
    
    }

}
