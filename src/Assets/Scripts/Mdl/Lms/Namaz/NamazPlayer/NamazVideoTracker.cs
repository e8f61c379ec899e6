/*
 * Follows playback through the parts of one namaz node and tells the player which timeline cue is
 * current. Parts are taken in order with PopPart or chosen directly with SetCurrentPart. Each
 * time, SetTimeLineNode recomputes the current part's offset from the durations of the parts
 * before it and notifies the player. UpdateTime receives the position inside the current part,
 * forwards the absolute position to the reward mediator and looks up the cue that contains it. A
 * static index lets a caller choose where the next tracker starts; the constructor consumes it and
 * resets it to -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer.ThumbView;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
using DG.Tweening;
using System.Linq;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer {
    public class NamazVideoTracker {        
        private INamazTrackerListerner namazVideoPlayer;
        private NamazLmsContentNode contentNode;
        public int currentPartIndex;
        public NhContentPartVm currentPart;
        public NhTimelineNode currentTimeNode;
        private RewardDm.RewardEntity rewardEnt;
        private NamazVideoRewardMed rewardMed;
        private TimeSpan currentPartOffset = TimeSpan.Zero;
        /// <summary>
        /// Shared by all trackers: set by SaveLastPartIndex and read once by the next constructor.
        /// </summary>
        private static int lastPartIndex = -1;


        public NamazVideoTracker(NamazVideoPlayer namazVideoPlayer, NamazLmsContentNode contentNode) {
            this.namazVideoPlayer = namazVideoPlayer;
            this.contentNode = contentNode;
            // With -1 the first PopPart returns part 0; a saved index of 2 makes it return part 3,
            // because PopPart increments first.
            currentPartIndex = lastPartIndex;
            lastPartIndex = -1;
            var contentReg = contentNode.contentRegDm;            
            rewardEnt = contentReg.GetRawardEntity();
            rewardMed = new NamazVideoRewardMed(namazVideoPlayer, contentNode);
        }

        /// <summary>
        /// Advances to the next part and makes its first timeline node current. Past the end it
        /// returns null and leaves currentPart on the last part, while currentPartIndex still grows
        /// with each call.
        /// </summary>
        public NhContentPartVm PopPart() {            
            currentPartIndex++;
            if (currentPartIndex >= contentNode.partList.Count) {
                return null;
            }            
            currentPart = contentNode.partList[currentPartIndex];
            SetTimeLineNode(currentPart.model.timeline.nodeList[0]);
            return currentPart;
        }

        public string PopPartPath() {
            var part = PopPart();
            if (part == null) {
                return null;
            }
            return GetPartPath(part);
        }

        public string GetPartPath(NhContentPartVm part) {
            return part.model.GetVideoModel().GetAvailblePath();
        }

        /// <summary>
        /// length is the position inside the current part; the reward mediator gets it plus the
        /// earlier parts' offset, e.g. 12 s into the second part after a 40 s first part gives 52
        /// s. The cue list is searched only when the position leaves the current node's range, and
        /// if no node contains it the current node stays. Nothing happens while currentPart is
        /// null.
        /// </summary>
        public void UpdateTime(TimeSpan length) {
            var second = length.TotalSeconds;
            if (currentPart != null) {
                rewardMed.UpdateTime(currentPartOffset.Add(length));
                if (currentTimeNode == null || (currentTimeNode.startTime > second || currentTimeNode.endTime < second)) {
                    List<NhTimelineNode> nodes = currentPart.model.timeline.nodeList;
                    for (int i = 0, len = nodes.Count; i < len; i++) {
                        NhTimelineNode node = nodes[i];
                        if (second < node.endTime && second >= node.startTime) {
                            SetTimeLineNode(node);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums GetTotalDuration of all parts before currentPartIndex and uses it as seconds, so
        /// currentPartIndex and currentPart must be set before this runs; the player is then told
        /// about the new node.
        /// </summary>
        public void SetTimeLineNode(NhTimelineNode item) {
            long totalDuration = 0;
            if(currentPartIndex > 0) {
                for(var i = 0; i < currentPartIndex; i++) {
                    var partx = contentNode.partList[i];
                    totalDuration += partx.model.GetVideoModel().GetTotalDuration();
                }
            }
            currentPartOffset = TimeSpan.FromSeconds((double)totalDuration);
            currentTimeNode = item;
            namazVideoPlayer.OnCueNodeChanged(item, currentPart);
        }

        /// <summary>
        /// Makes the first node of the part current; a part not in partList gives index -1 and an
        /// offset of zero.
        /// </summary>
        internal void SetCurrentPart(NhContentPartVm part) {
            currentPart = part;
            currentPartIndex = contentNode.partList.IndexOf(part);
            this.SetTimeLineNode(part.model.timeline.nodeList.First());
        }

        public static void SaveLastPartIndex(int index) {
            lastPartIndex = index;
        }

        /// <summary>
        /// Destroys the reward mediator and clears the references; with currentPart null, later
        /// UpdateTime calls do nothing.
        /// </summary>
        public void Destroy() {
            rewardMed.Destroy();
            rewardMed = null;
            namazVideoPlayer = null;
            currentPart = null;
            rewardEnt = null;
        }
    }
}
