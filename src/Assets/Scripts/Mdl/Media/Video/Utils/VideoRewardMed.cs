/*
 * Awards Info coins for watched chunks of a video by tracking the player position. The constructor
 * reads the current content's progressChunks flags (1 meaning done) and splits the duration into
 * equal time nodes whose buffers start at their length. UpdateTime must be fed the position in
 * milliseconds on each tick: it drains the current node's buffer by elapsed time, and on leaving a
 * node with under 1000 ms left it marks the chunk done and adds one coin through RewardService.
 * ResetCache makes the next update take its position as the new starting point.
 */
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Media.Video.VideoDm.MediaSourceDm;
using Assets.Scripts.Mdl.Reward;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.Utils
{
    public class VideoRewardMed
    {
        public class TimeNode
        {
            public double start;
            public double end;
            /// <summary>
            /// Starts at the node's length in milliseconds and is reduced by playback time spent inside the node;
            /// below 1000 (1 s) when the node is left means it counts as watched.
            /// </summary>
            public double buffer;
            public bool completed;
            public int index;
        }
        /// <summary>
        /// The node playback was last inside; only this node's buffer is drained.
        /// </summary>
        private TimeNode currNode;
        /// <summary>
        /// -1 means there is no previous sample yet, so the first update sees a delta of zero.
        /// </summary>
        private long prevTime = -1;
        public int chunkCount;
        public int[] chunks;
        public TimeNode[] timeNodeList;
        public bool hasUnCompletedChunks;
        public int earnedCoinCount;
        /// <summary>
        /// Registration data comes from LmsDataService's current content; mimetoDm is used only
        /// when totalDuration is 1 or less, and its duration is then scaled by 1000 to
        /// milliseconds.
        /// </summary>
        public VideoRewardMed(global::App.EvneMex.SceneResDm sceneDm, MimetoVideoModelBase mimetoDm, long totalDuration)
        {
            this.prevTime = -1;
            var regDm = Mdl.Lms.Services.LmsDataService.ins.currContent.contentRegDm;
            regDm.GetRawardEntity();
            chunks = regDm.progressChunks;
            if (regDm.progressChunks == null)
            {
                this.chunkCount = 0;
                return;
            }
            var duration = totalDuration;
            if (totalDuration <= 1)
            {
                duration = mimetoDm.GetTotalDuration() * 1000L;
            }
            chunkCount = regDm.progressChunks.Count();
            // When GetItemCount(0) returns zero, setup stops with hasUnCompletedChunks false, so
            // UpdateTime does nothing.
            if (chunks.GetItemCount(0) == 0)
            {
                hasUnCompletedChunks = false;
                return;
            }
            hasUnCompletedChunks = true;
            this.timeNodeList = new TimeNode[chunkCount];
            // Example: 60000 ms over 4 chunks gives a 15000 interval, starts of 0, 15000, 30000
            // and 45000, and ends of 15000, 30000, 45000 and 59000.
            float interval = (float)duration / (float)chunkCount;
            for (int i = 0; i < chunkCount; i++)
            {
                var node = new TimeNode();
                int val = chunks[i];
                node.completed = val == 1 ? true : false;
                float startTime = interval * (i);
                node.start = startTime;
                node.index = i;
                this.timeNodeList[i] = node;
            }
            this.timeNodeList[chunkCount - 1].end = duration - 1000;//bunu koymazsak son parçanın totalintervali tutmuyor
            for (int i = 0; i < chunkCount; i++)
            {
                var node = this.timeNodeList[i];
                if (i < chunkCount - 1)
                {
                    var nextNodeStartTime = this.timeNodeList[i + 1].start;
                    node.end = nextNodeStartTime;
                }
                else
                {
                    node.end = duration - 1000;
                }
                // Each buffer starts at its node's full length, so the last node starts 1000 ms
                // shorter than the others.
                node.buffer = node.end - node.start;
            }
            // Starts at the first node whatever the real position is; the first update outside it
            // moves to the node that holds the position.
            currNode = this.timeNodeList.First();
        }

        public void ResetCache()
        {
            this.prevTime = -1;
        }

        public void UpdateTime(long length)
        {
            if (this.hasUnCompletedChunks && chunkCount > 0)
            {
                if (prevTime == -1)
                {
                    prevTime = length;
                }
                // Example: in a node of 15000 ms, after 14500 ms of forward play the buffer is
                // 500.
                if (CheckInNode(currNode, length))
                {
                    var delta = length - prevTime;
                    // Forward playback makes delta positive, lowering buffer; seeking back inside the
                    // node raises it.
                    currNode.buffer = currNode.buffer - delta;
                }
                else
                {
                    // A node counts only when left with under a second unwatched, so seeking past
                    // most of a node earns nothing for it.
                    if (currNode.buffer < 1000 && !currNode.completed)
                    {
                        currNode.completed = true;
                        this.chunks[this.currNode.index] = 1;
                        Debug.Log(this.currNode.index + " : index tamamlandı");
                        this.chunks.PrintArray();
                        this.earnedCoinCount++;
                        RewardService.ins.AddCoin(RewardDm.CoinType.Info, 1);
                    }
                    // If no node holds the position, for example in the final second past the last
                    // end, currNode stays unchanged.
                    for (int i = 0; i < this.chunkCount; i++)
                    {
                        var nod = this.timeNodeList[i];
                        if (CheckInNode(nod, length))
                        {
                            currNode = nod;
                            break;
                        }
                    }
                }
            }
            // prevTime advances even when tracking is inactive.
            prevTime = length;
        }

        /// <summary>
        /// The interval is half-open, so a position equal to end belongs to the next node.
        /// </summary>
        bool CheckInNode(TimeNode nod, double milSec)
        {
            if ((milSec >= nod.start) && (milSec < nod.end))
            {
                return true;
            }
            return false;
        }
    }
}
