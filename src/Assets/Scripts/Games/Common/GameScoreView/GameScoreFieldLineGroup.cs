using Assets.Scripts.Common.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameScoreView
{
    /// <summary>
    /// ScoreWindow içerisindeki key value ikişlisi ile bilgi gösterim birimi
    /// hata oranı yüzde 
    /// toplam soru adeti kaçta kaçı doğru bildin şeklindeki text ler için .. 
    /// </summary>
    public class GameScoreFieldLineGroup : MonoBehaviour
    {
        public Text nameField;    
        public Text valueField;    

        // Start is called before the first frame update
        void Start()
        {
            
        }

        public void SetFields ( string keyTitle , string value )
        {
            // Keys are uppercased through RallarexToUpper while values stay unchanged.
            nameField.text = keyTitle.RallarexToUpper();
            valueField.text = value;
        }
    }

}
