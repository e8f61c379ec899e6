/*
 * Splits one lesson's shared progress-chunk array into consecutive slices, one per example,
 * lecture or quiz page, and hands each page its slice entity. When a page activity completes, the
 * page's progress, never below what was already stored, is written back as filled chunks at the
 * start of its slice and turned into an info-coin reward. InitMed has to run before
 * PageActivityCompleted, which reads the map InitMed builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Dm;

namespace Lms.Elifba.DmHelpers
{
    public class EbRewardMed
    {
        /// <summary>
        /// The first content node's record; its progressChunks array is read and written in place.
        /// </summary>
        private LmsContentRegDm reg;
        private Dictionary<int, EbRewardPageEntity> pageRegMap;
        public void InitMed(EbLessonModel lessonModel)
        {
            pageRegMap = new Dictionary<int, EbRewardPageEntity>();
            
            var pageList = lessonModel.pageModelList;
            reg = lessonModel.contentList.First().contentRegDm;
            
            var startIndex = 0;

            // One slice per example, lecture or quiz page, so two pages of one kind get a slice each.
            var pageLen = pageList.Count(x => x is EbExamplePageModel || x is EbLecturePageModel || x is EbQuizPageModel);
            
            var definedChunks = reg.progressChunks;
            var chunkLen = definedChunks.Count();
            // Integer division; the last slice below takes the remainder.
            var sliceLen = chunkLen / pageLen;
            var control = 0;
            foreach (var itemPage in pageList)
            {
                if (itemPage is EbExamplePageModel || itemPage is EbLecturePageModel || itemPage is EbQuizPageModel)
                {
                    var pageReg = new EbRewardPageEntity();
                    pageReg.startIndex = startIndex;
                    pageReg.length = sliceLen;
                    // Only the slice numbered pageLen - 1 absorbs the remainder. Example: 10
                    // chunks over 3 pages gives slices 3, 3, 4.
                    if (control == pageLen - 1)
                    {
                        if (sliceLen * pageLen != chunkLen)
                        {
                            var dif=chunkLen - sliceLen * pageLen;
                            pageReg.length += dif;
                        }
                    }
                    // Slices are laid end to end, so the next page starts where this one stops.
                    startIndex += pageReg.length;

                    pageReg.SetPrevProgress(definedChunks);

                    itemPage.SetRegEntity(pageReg);
                    pageRegMap[itemPage.pageIndex] = pageReg;
                    control++;
                }
            }
        }

        /// <summary>
        /// Pages absent from the map, such as pages of other kinds, are ignored.
        /// </summary>
        public void PageActivityCompleted(EbBasePageView target)
        {
            if (pageRegMap.TryGetValue(target.pageModel.pageIndex, out var pageReg))
            {
                var defined = reg.progressChunks;
                var progress = pageReg.GetProgress();


                var completedChunkLen = pageReg.length;
                if (progress < pageReg.prevProgress)
                {
                    progress = pageReg.prevProgress;
                }

                if (progress == 0)
                {
                    return;
                }

                // Truncates toward zero. Example: a slice of 3 chunks at progress 0.5 marks 1
                // chunk starting at startIndex and awards 20 coins.
                completedChunkLen = (int) (pageReg.length * progress);

                for (int i = pageReg.startIndex; i < pageReg.startIndex + completedChunkLen; i++)
                {
                    defined[i] = 1;
                }
                
                // Up to 40 coins at full progress; every call with non-zero progress awards coins
                // again.
                var val = (int) (40 * progress);
                Assets.Scripts.Mdl.Reward.RewardService.ins.AddInfoCoin(val);
                
            }
        }
    }
}
