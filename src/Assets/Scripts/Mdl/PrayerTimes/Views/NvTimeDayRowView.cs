using Assets.Scripts.Mdl.PrayerTimes.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.PrayerTimes.Views
{
    /// <summary>
    /// One day of the weekly list: the long date and the six times, in the day's order from imsak
    /// to yatsi like the labels of today's row.
    /// </summary>
    public class NvTimeDayRowView : MonoBehaviour
    {
        public Text dateLabel;
        public Text[] vakitLabels;

        public void InitView(NamazVakti vakti)
        {
            dateLabel.text = vakti.miladiTarihUzun;

            vakitLabels[0].text = vakti.imsak;
            vakitLabels[1].text = vakti.gunes;
            vakitLabels[2].text = vakti.ogle;
            vakitLabels[3].text = vakti.ikindi;
            vakitLabels[4].text = vakti.aksam;
            vakitLabels[5].text = vakti.yatsi;
        }
    }
}
