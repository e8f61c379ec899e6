/*
 * Static entry point that receives named analytics events with their field dictionaries.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Mdl.AlcAnalytics {
    public class AlcAnalyticsEvent {
        public static void Custom(string key, Dictionary<string,object> dic) {
        }
    }
}
