/*
 * Builds analytics dictionaries and passes them to AlcAnalyticsEvent.Custom. lmsBegin and lmsEnd
 * share one static start time, and lmsEnd reports the elapsed seconds as useTime. Other events
 * include videoPlay, with the local-mode flag and optional quality, and ebLessonStart, with the
 * lesson group title and name.
 */
using App.EvneMex;
using App.Dm;
using Lms.Dm;
using Lms.Elifba;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Mdl.AlcAnalytics { 

    public class AlcLmsAnalytics {
        private static DateTime lmsStartTime;

        public static void OnLmsStart(SceneGroupDm target) {
            var dic= new Dictionary<string, object>();
            dic["name"] = target.name;
            AlcAnalyticsEvent.Custom("lmsBegin", dic);
            lmsStartTime = DateTime.Now;
        }



        /// <summary>
        /// Elapsed time is local now minus the last OnLmsStart time. For example, a start at
        /// 10:00:00 and an exit at 10:02:30 give a useTime of 150.0.
        /// </summary>
        public static void OnLmsExit(SceneGroupDm target) {
            DateTime now = DateTime.Now;
            DateTime local = lmsStartTime;
            TimeSpan timeSpan = now - local;
            double dif = timeSpan.TotalSeconds;
            var dic = new Dictionary<string, object>();
            dic["name"] = target.name;
            dic["useTime"] = dif;
            AlcAnalyticsEvent.Custom("lmsEnd", dic);
        }




        public static void OnLmsVideoStart(string videoKey, string videoTitle) {       
            
        }

        public static void OnLmsVideoExit(string videoKey, string videoTitle) {
       
        }

        public static void OnLmsVideoStart(LmsContentNode lmsContent) {
            var dic = new Dictionary<string, object>();
            dic["title"] = lmsContent.title;
            dic["name"] = lmsContent.sceneNode.key;
            // The quality key is added only when offline video mode is on; otherwise the
            // dictionary has just title, name and localMode.
            dic["localMode"] = CookieHelper.appCookie.offlineVideoModeOn;

            if(CookieHelper.appCookie.offlineVideoModeOn) {
                dic["quality"] = CookieHelper.appCookie.videoQuality.ToString();
            }
            
            AlcAnalyticsEvent.Custom("videoPlay",dic);           
        }
        /// <summary>
        /// The title comes from the lesson's group and the name from the lesson itself.
        /// </summary>
        public static void EbContentBegin(EbLessonModel lessonModel) {
            var title = lessonModel.groupDm.title;
            var name = lessonModel.Name;
            var dic = new Dictionary<string, object>();
            dic["title"] = title;
            dic["name"] = name;
            Debug.Log("eb_lesson_start eventi gönderiliyor ...  : " + name);
            AlcAnalyticsEvent.Custom("ebLessonStart", dic);
        }
    }
}
