namespace Assets.Scripts.Mdl.PrayerTimes.Dm {
    public class HijriDate
    {
        public int Day, Month, Year;
        public string MouthName;

        /// <summary>
        /// Bugünün Hicri tarihizni verir.  "14 Mart 2018 " formatında
        /// </summary>
        public string GetLabelString() {
            // Day is not zero-padded, so day 5 gives "5 " followed by the month name and year.
            return Day+" "+MouthName+" "+Year;
        }
    }
}
