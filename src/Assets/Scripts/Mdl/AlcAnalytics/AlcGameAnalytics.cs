/*
 * Sends gameEnter and gameExit events, keeping the start time in one static field. On exit it
 * reports the elapsed seconds under useTime. Overlapping games share that field, so a second start
 * overwrites the first.
 */
using App.EvneMex;
using Lms.Elifba;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Mdl.AlcAnalytics {
    public class AlcGameAnalytics {
        private static DateTime gameStartTime;
        public static void OnGameStart(SceneGroupDm target) {
            var dic= new Dictionary<string, object>();
            dic["name"] = target.name;
            AlcAnalyticsEvent.Custom("gameEnter", dic);
            gameStartTime = DateTime.Now;
        }

        public static void OnGameExit(SceneGroupDm target) {
            // If OnGameStart never ran, gameStartTime holds the default DateTime, and useTime
            // measures from that value.
            DateTime now = DateTime.Now;
            DateTime local = gameStartTime;
            TimeSpan timeSpan = now - local;
            double dif = timeSpan.TotalSeconds;
            var dic = new Dictionary<string, object>();
            dic["name"] = target.name;
            dic["useTime"] = dif;
            AlcAnalyticsEvent.Custom("gameExit", dic);
        }

    }
}
