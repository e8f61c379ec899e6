/*
 * Plays a scene's narration audio and tracks which timeline node the playback is inside.
 * InitTimeline loads the clip, seeks to the timeline's begin time, starts playback, and binds the
 * current node to the text view and to a progress stream. CheckTime must be called repeatedly; it
 * acts on every fifth frame to move the current node and to stop at the end time. Destroy disposes
 * both streams.
 */
using System;
using System.Linq;
using Assets.Scripts.App.Comp;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.FenbetoMvc;
using Assets.Scripts.Common.FenbetoMvc.Core;
using App.EvneMex;
using App.Dm;
using Lms.Dm;
using Lms.Dm.TimelineDm;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.timelineUI
{
	public class TimeLineMediator : PrefabMediator<LmsTimelineView> {
		public const string NAME = "TimeLineView";
		
		private SceneTimeline timeline = null;
		public Subject<float> timelineProgress = null;
		public ReactiveProperty<TimelineNode> currentNode = null;
		public TimeLineMediator():base("TimeLineView", ViewSetMethod.SceneOrResFolder) {}

		public override void InitPrefabFromResources()
		{
			
		}

		internal void InitTimeline(SceneTimeline  timelineDm,BundleFileNamePair soundFile)
		{
			timeline = timelineDm;
			
			
			
			// Without an audio source the streams stay null, and CheckTime and Destroy then skip
			// the work that needs them.
			if (view.mp3Source!=null) {
			
				timelineProgress = new Subject<float>();
			
				currentNode = new ReactiveProperty<TimelineNode>(timeline.nodeList.First());

			
				view.mp3Source.clip = ResManager.ins.LoadAsset<AudioClip>(soundFile);
				view.mp3Source.time = timeline.beginTime;
				view.mp3Source.Play();

				currentNode.Where(x => x != null).SubscribeToText(view.textView);

				currentNode.Where(x => x != null).Subscribe(x => {
				
					// Progress is the node's one-based position over the node count. With 4 nodes,
					// index 1 gives 2/4 = 0.5.
					timelineProgress.OnNext((x.index+1)/(float) timelineDm.nodeList.Count);
				});
			}
		}

		public void CheckTime()
		{
			// Only every fifth frame is sampled, so a node change can be noticed up to four frames
			// late.
			if (Time.frameCount %5 ==0) {
			
				if (view.mp3Source != null && view.mp3Source.isPlaying) {
				
					// A null node, left by a failed search, is replaced with the first node on the
					// next sampled frame.
					if (currentNode.Value==null) {
						currentNode.Value = timeline.nodeList.First();
					}
			
					var frameTime = view.mp3Source.time;
				
			
					// Reaching the end stops the audio and completes the progress stream. Later
					// calls find isPlaying false and do nothing.
					if (frameTime >= timeline.endTime) {
						view.mp3Source.Stop();
						Debug.Log("end action dostm");
						timelineProgress.OnCompleted();
						return;
					}
				
					// The search runs only after the time leaves the current node. Bounds are
					// strict, so a time exactly on a node's edge matches no node and yields null,
					// which the text binding filters out.
					if (frameTime > currentNode.Value.endTime || frameTime <currentNode.Value.beginTime) {

						TimelineNode newNode = null;

						foreach (var tNode in timeline.nodeList) {
							if (frameTime < tNode.endTime && frameTime >tNode.beginTime ) {
								newNode = tNode;
								break;
							}
						}
					
						currentNode.Value = newNode;
						
						if (newNode==null) {

							Debug.Log($"scene bitti dostum ");
						}
						else {

							Debug.Log($"timeline degisti dostum  : {newNode.index}");
						}
					}
				}
			}
		}



		public void StopTimeLine()
		{
			
		}

		public override void Destroy()
		{
			base.Destroy();
			if (currentNode!=null) {
				currentNode.Dispose();
				currentNode = null;
			
				timelineProgress.Dispose();
				timelineProgress = null;
			}
			timeline = null;
		}
	}
}
