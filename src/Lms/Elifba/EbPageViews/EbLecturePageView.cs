/*
 * Plays a lecture page as a chain of item sounds, highlighting each item and snapping the scroll
 * to it. InitPageView takes the item views either built from the model (sharedView) or found among
 * the children and sorted by GetOrder. It passes their sound names to the EbListSoundPlayer and
 * creates one progress chunk per item, and soundList and playListViews share indexes. Each
 * finished sound marks its chunk and starts the next item; after the last one the activity
 * completes. UIPlayAction and UIPauseAction map play and pause from EbNavUI onto the player.
 */
#region using


using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.CommonUI.UIComps;
using DG.Tweening;
using Lms.Elifba.EbParts;
using Lms.Elifba.EbSound;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

#endregion


namespace Lms.Elifba.EbPageViews
{
    public class EbLecturePageView : EbBaseDmPageView<EbLecturePageModel>, IEbNavUIListenerView
    {
        #region fields


        public EbLectureMcTextView prefabItemView;
        public EbLectureTextView dynamicPrefabItemView;
        public RectTransform scrollContent;
        public Image spotImage;

        public EbListSoundPlayer soundPlayer;
        public List<IEbLectureItemView> playListViews;
        /// <summary>
        /// Item whose sound was started last; UIPlayAction resumes or restarts it, and the
        /// completion handler uses it to find the finished index.
        /// </summary>
        private IEbLectureItemView currView;
        private List<string> soundList;
        public EbLectureTitleBar titleBar;
        public UIScrollSnapComp scrollSnap;

        #endregion

        public override void InitPageView(EbPageBaseModel model)
        {
            base.InitPageView(model);

            if (model.sharedView)
            {
                InitDynamicItems();
            }
            else if (playListViews == null || playListViews.Count() == 0)
            {
                playListViews = GetComponentsInChildren<IEbLectureItemView>().ToList();
                playListViews = playListViews.OrderBy(x => x.GetOrder()).ToList();
            }

            if (playListViews != null)
            {
                playListViews.ForEach(x => { x.clickEvent.AddListener(OnMcTextClick); });

                soundList = playListViews.Select(y => y.GetSoundName()).ToList();

                // With autoPlay off the player doesn't advance by itself; OnMcTextSoundCompleted
                // picks the next item, so selection and chunks follow along.
                soundPlayer.autoPlay = false;
                soundPlayer.SetPlayList(soundList);

                soundPlayer.onSoundCompleted.AddListener(OnMcTextSoundCompleted);

                soundPlayer.onPlayBegin.AddListener(OnSoundPlayBegin);
            }


            if (playListViews != null)
            {
                // Chunk i belongs to item i, matching the index passed to OnChunkCompleted.
                this.model.regEntity.CreateChunks(playListViews.Count);
            }
        }

        void InitDynamicItems()
        {
            playListViews = new List<IEbLectureItemView>();

            if (!string.IsNullOrEmpty(model.spotImgName))
            {
                var sprite = EbAssetProvider.current.LoadContentAsset<Sprite>(model.spotImgName);
                spotImage.sprite = sprite;
                spotImage.preserveAspect = true;
            }

            var scrollContentsize = scrollContent.rect.width;
            var largestMCSizeX = 0f;
            if (model.mcList != null)
            {
                var counter = 0;
                foreach (var mVm in model.mcList)
                {
                    // Image items use the image prefab sized by the scroll width; every other item
                    // type uses the dynamic text prefab.
                    if (mVm.itemType == EbLectureItemType.Image)
                    {
                        var mcView = Instantiate(prefabItemView, scrollContent, false);
                        mcView.gameObject.SetActive(true);
                        mcView.InitByModel(mVm, counter, scrollContentsize);

                        largestMCSizeX = Mathf.Max(largestMCSizeX, mcView.txtImage.sprite.texture.width);

                        playListViews.Add(mcView);
                    }
                    else
                    {
                        var dynMcView = Instantiate(dynamicPrefabItemView, scrollContent, false);
                        dynMcView.gameObject.SetActive(true);
                        dynMcView.InitByModel(mVm, counter);

                        playListViews.Add(dynMcView);
                    }

                    counter++;
                }

                prefabItemView.gameObject.SetActive(false);
            }


            // The templates are hidden so only the activated clones show; the null checks cover
            // pages that lack one of them.
            if (prefabItemView)
            {
                prefabItemView.gameObject.SetActive(false);
            }

            if (dynamicPrefabItemView)
            {
                dynamicPrefabItemView.gameObject.SetActive(false);
            }

            if (titleBar != null)
            {
                if (!string.IsNullOrEmpty(model.titleText))
                {
                    titleBar.InitBar(model);
                }
                else
                {
                    titleBar.gameObject.SetActive(false);
                }
            }

            var comp = scrollContent.GetComponent<VerticalLayoutGroup>();
            // Non-fixed pages get a bottom padding of 110 unless a non-zero padding is already
            // set.
            if (!model.fixedUI)
            {
                var padding = comp.padding;
                if (padding.bottom == 0)
                {
                    padding.bottom = 110;
                }

                comp.padding = padding;
            }


            // Rebuilding now, outer group first and then the nested ones, gives the clones their
            // sizes in this frame rather than at the next layout pass.
            LayoutRebuilder.MarkLayoutForRebuild(comp.transform as RectTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(comp.transform as RectTransform);

            var subPanels = scrollContent.GetComponentsInChildren<VerticalLayoutGroup>();
            if (subPanels != null)
            {
                foreach (var comp1 in subPanels)
                {
                    LayoutRebuilder.MarkLayoutForRebuild(comp1.transform as RectTransform);
                    LayoutRebuilder.ForceRebuildLayoutImmediate(comp1.transform as RectTransform);
                }
            }

            StartCoroutine(CalcSize());
        }

        /// <summary>
        /// Marks the content again once the frame ends, then after three seconds toggles it off and
        /// on, which makes Unity lay it out again.
        /// </summary>
        public IEnumerator CalcSize()
        {
            yield return new WaitForEndOfFrame();
            LayoutRebuilder.MarkLayoutForRebuild(scrollContent);
            yield return new WaitForSeconds(3f);
            scrollContent.gameObject.SetActive(false);
            scrollContent.gameObject.SetActive(true);
        }

        void OnSoundPlayBegin(string arg0)
        {
            EbNavUI.instance.OnPlayBegin();
        }

        void OnMcTextSoundCompleted(string soundName)
        {
            // Completions that arrive while the page is inactive or disabled are ignored, so a
            // hidden page neither advances nor records progress.
            if (!isActivePage || !isActiveAndEnabled)
            {
                return;
            }


            // The finished item is taken from the current view, so duplicate sound names keep
            // their own positions.
            var soundIndx = currView != null && currView.GetSoundName() == soundName
                ? playListViews.IndexOf(currView)
                : soundList.IndexOf(soundName);
            // If neither lookup finds the name, soundIndx is -1 and the first item plays next.
            model.regEntity.OnChunkCompleted(soundIndx);

            var nextIndex = soundIndx + 1;

            // With 3 items, finishing index 2 gives nextIndex 3, so playback ends and the activity
            // is completed.
            if (nextIndex < soundList.Count)
            {
                var nextTarget = playListViews[nextIndex];
                OnMcTextClick(nextTarget);
            }
            else
            {
                EbNavUI.instance.OnPlayEnd();
                ActivityCompletedAction();
            }
        }

        void OnMcTextClick(IEbLectureItemView target)
        {
            // The player looks the name up in its list to set its own index, then plays it at
            // once.
            soundPlayer.Play(target.GetSoundName());

            if (currView != null)
            {
                currView.DeSelectAction();
            }


            currView = target;
            currView.SelectAction();

            if (scrollSnap)
            {
                // Item views must be Components for this cast to give a RectTransform.
                var ct = (target as Component).transform as RectTransform;
                scrollSnap.SnapToLayoutY(ct, 0);
            }
        }

        public override void DidHideTranSitionEnd()
        {
            base.DidHideTranSitionEnd();
            // Sound is paused or stopped whenever the page finishes hiding.
            UIPauseAction();
        }

        public override void DidShowTranSitionEnd()
        {
            base.DidShowTranSitionEnd();
        }

        protected override void OnPageReady()
        {
            UIPlayAction();
        }


        public override void ActivityCompletedAction()
        {
            base.ActivityCompletedAction();
        }


        public void UIPlayAction()
        {
            // There are three cases: an inactive player with a current item calls Resume, no
            // current item starts the first one, and an active player restarts the current item.
            if (soundPlayer.audioSource && !soundPlayer.isPlayerActive && currView != null)
            {              
                soundPlayer.Resume();
            }
            else if (currView == null)
            {
                if (playListViews == null || playListViews.Count == 0)
                {
                    return;
                }

                currView = (IEbLectureItemView) playListViews.First();
                OnMcTextClick(currView);
            }
            else
            {
                OnMcTextClick(currView);
            }

            EbNavUI.instance.OnPlayBegin();
        }

        public void UIPauseAction()
        {
            // Pause keeps the clip for a later Resume; otherwise Stop clears the clip.
            if (soundPlayer.isPlaying)
            {
                soundPlayer.Pause();
            }
            else
            {
                soundPlayer.Stop();
            }

            EbNavUI.instance.OnPlayEnd();
        }
    }
}
