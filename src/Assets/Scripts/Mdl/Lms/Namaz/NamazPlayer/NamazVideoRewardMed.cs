/*
 * Splits a video's total duration into as many equal slices as the current content's progress
 * chunk array has entries, and awards one coin for each slice watched through. Each constructor
 * reads that array from the registry entity, builds one TimeNode per slice with its start, end and
 * remaining buffer, and stops early when there is no array or when GetItemCount(0) returns 0.
 * UpdateTime is fed successive playback times. It subtracts small steps from the current slice's
 * buffer, and on leaving a slice with under 1 s left it marks the slice done, sets its entry in
 * the chunk array to 1 and adds a coin. The two constructors differ only in where the duration
 * comes from and in keeping the player and content references.
 */
using System;
using System.Linq;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.Core;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Reward;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using UMP;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Lms.Dm;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer
{

    public class NamazVideoRewardMed
    {
        /// <summary>
        /// start and end share the unit of the total duration, which UpdateTime compares against
        /// TotalSeconds. buffer is the part of the slice still to be watched, and it starts at end
        /// minus start.
        /// </summary>
        public class TimeNode
        {
            public double start, end, buffer;
            public bool completed;
            public int index;
        }


        /// <summary>
        /// Last time passed to UpdateTime. The step watched is the new time minus this.
        /// </summary>
        TimeSpan prevTime;
        TimeNode currNode;
        public int chunkCount;
        /// <summary>
        /// Same array object as the content's progressChunks, so entries set to 1 here are visible
        /// through the registry entity as well.
        /// </summary>
        public int[] chunks;
        public TimeNode[] timeNodeList;
        public bool hasUnCompletedChunks;
        public int earnedCoinCount;
        private NamazVideoPlayer namazVideoPlayer;
        NamazLmsContentNode contentNode;


        public NamazVideoRewardMed(SceneResDm sceneDm, MimetoVideoModelBase mimetoDm)
        {
            prevTime = TimeSpan.Zero;
            var contentRef = LmsDataService.ins.currContent.contentRegDm;
            contentRef.GetRawardEntity();
            chunks = contentRef.progressChunks;
            if (contentRef.progressChunks == null)
            {
                chunkCount = 0;
                return;
            }
            //-:fetch video total duration:-
            var totalDuration = mimetoDm.GetTotalDuration();
            chunkCount = contentRef.progressChunks.Count();
            if (chunks.GetItemCount(0) == 0)//0 dahil hepsi full ya da chunk'da eksiklik var...
            {
                hasUnCompletedChunks = false;
                return;
            }
            else
            {
                hasUnCompletedChunks = true;
            }
            //:create time nodes:-
            timeNodeList = new TimeNode[chunkCount]; //chunkCount==timeNodeList=chunks.Lenght size

            // Example: a duration of 100 with 3 chunks gives a period of 33.33, starts of 0, 33
            // and 67 after rounding, ends of 33, 67 and 99, and buffers of 33, 34 and 32.
            var segmentPeriod = (float)totalDuration / chunkCount;
            for (int i = 0; i < chunkCount; i++)
            {
                TimeNode node = new TimeNode();
                var chunk = chunks[i];
                node.completed = chunk == 1;
                var startTime = (segmentPeriod * i);
                node.start = Math.Round(startTime);
                node.index = i;
                timeNodeList[i] = node;
            }
            // Ends are exclusive in CheckInNode, so times from total minus 1 onward belong to no
            // slice, and reaching them counts as leaving the last slice.
            timeNodeList[chunkCount - 1].end = totalDuration - 1; //son sure bir eksik verilince tamamlaniyor.
            for (int i = 0; i < chunkCount; i++)
            {
                var timeNode = timeNodeList[i];
                if (i < chunkCount - 1)
                {
                    var endTime = timeNodeList[i + 1].start;
                    timeNode.end = endTime;
                }
                timeNode.buffer = timeNode.end - timeNode.start;
            }
            currNode = timeNodeList.First();
        }

        /// <summary>
        /// Same slicing as the other constructor, but the duration comes from the content node. It
        /// also keeps the player and content references, which Destroy clears.
        /// </summary>
        public NamazVideoRewardMed(NamazVideoPlayer namazVideoPlayer, NamazLmsContentNode contentNode)
        {
            this.namazVideoPlayer = namazVideoPlayer;
            this.contentNode = contentNode;
            prevTime = TimeSpan.Zero;
            var contentRef = LmsDataService.ins.currContent.contentRegDm;
            contentRef.GetRawardEntity();
            chunks = contentRef.progressChunks;
            if (contentRef.progressChunks == null)
            {
                chunkCount = 0;
                return;
            }
            //-:fetch video total duration:-
            var totalDuration = contentNode.GetTotalDuration();
            chunkCount = contentRef.progressChunks.Count();
            if (chunks.GetItemCount(0) == 0)//0 dahil hepsi full ya da chunk'da eksiklik var...
            {
                hasUnCompletedChunks = false;
                return;
            }
            else
            {
                hasUnCompletedChunks = true;
            }
            //:create time nodes:-
            timeNodeList = new TimeNode[chunkCount]; //chunkCount==timeNodeList=chunks.Lenght size

            var segmentPeriod = (float)totalDuration / chunkCount;
            for (int i = 0; i < chunkCount; i++)
            {
                TimeNode node = new TimeNode();
                var chunk = chunks[i];
                node.completed = chunk == 1;
                var startTime = (segmentPeriod * i);
                node.start = Math.Round(startTime);
                node.index = i;
                timeNodeList[i] = node;
            }
            timeNodeList[chunkCount - 1].end = totalDuration - 1; //son sure bir eksik verilince tamamlaniyor.
            for (int i = 0; i < chunkCount; i++)
            {
                var timeNode = timeNodeList[i];
                if (i < chunkCount - 1)
                {
                    var endTime = timeNodeList[i + 1].start;
                    timeNode.end = endTime;
                }
                timeNode.buffer = timeNode.end - timeNode.start;
            }
            currNode = timeNodeList.First();
        }


        /// <summary>
        /// Example: in slice [33,67), a step from 40.0 to 40.6 takes 0.6 s off its buffer, while a
        /// jump from 40 to 55 takes nothing off. A backward step gives a negative delta, which
        /// passes the check and adds to the buffer. The tick that leaves a slice is not subtracted.
        /// The coin check runs only then, and the completed flag keeps a slice from paying twice.
        /// </summary>
        internal void UpdateTime(TimeSpan length)
        {
            if (hasUnCompletedChunks && chunkCount > 0)
            {
                var time = length.TotalSeconds;
                if (CheckInNode(currNode, time))
                {
                    var delta = length - prevTime;
                    // Times are handed on every 600 ms of playback, so a longer jump is a seek and
                    // is not counted as watched.
                    if (delta.TotalSeconds < 2)
                    {
                        currNode.buffer -= delta.TotalSeconds;
                    }
                }
                else
                {
                    if (currNode.buffer < 1 && !currNode.completed)
                    {
                        currNode.completed = true;
                        chunks[currNode.index] = 1;

                        Debug.Log(currNode.index + " : index tamamlandı");
                        chunks.PrintArray();
                        earnedCoinCount++;
                        RewardService.ins.AddCoin(RewardDm.CoinType.Info, 1);
                    }
                    // If no slice contains the new time, for example at or past the last end,
                    // currNode stays where it was.
                    for (int i = 0; i < chunkCount; i++)
                    {
                        var node = timeNodeList[i];
                        if (CheckInNode(node, time))
                        {
                            currNode = node;
                            break;
                        }
                    }
                }
            }
            prevTime = length;
        }


        /// <summary>
        /// Half-open interval test: start inclusive, end exclusive, so a boundary time belongs to
        /// the later slice.
        /// </summary>
        bool CheckInNode(TimeNode nod, double sec)
        {
            if (sec >= nod.start && sec < nod.end)
            {
                return true;
            }
            return false;
        }

        public void Destroy()
        {
            timeNodeList = null;
            namazVideoPlayer = null;
            contentNode = null;
        }

    }
}
