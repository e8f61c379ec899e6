/*
 * Lays out a row of draggable word tiles for a sentence-ordering question and detects when they
 * are in the correct order. Build creates one tile per word, shuffles them until the order differs
 * from the reference order, numbers them with orderIndex, and LayoutWords then places them left to
 * right and centres the container. While a tile is dragged, ShiftLeft and ShiftRight swap its
 * orderIndex with a neighbour's, and RelayoutAction slides every other tile into the slot its
 * orderIndex names. On release every tile becomes draggable again, the row is relaid, and after
 * half a second CheckWordsOrder reports a solved question to the play scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.cumleKurma.gameModel;
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.cumleKurma.gameObjects
{
    public class CumleKurmaWordContainer : MonoBehaviour
    {
        /// <summary>
        /// Tiles in their shuffled creation order; after Build, screen positions come from each
        /// tile's orderIndex, not from its place in this list.
        /// </summary>
        public List<CumleKurmaWordView> wordViewList;
        public List<CumleKurmaWordView> layoutViewList;

        /// <summary>
        /// Word models in the order GetWords returns them, which ProveShuffle uses as the reference
        /// order.
        /// </summary>
        List<CumleKurmaWordDm> words;

        public CumleKurmaWordView wordViewPrefab;
        /// <summary>
        /// Gap between neighbouring tiles, used by every layout step.
        /// </summary>
        private float paddingX = 8;
        public float containerWidth;
        /// <summary>
        /// Handle of the pending relayout, so a later drag end can stop it before starting another.
        /// </summary>
        Coroutine reloayutCoruitine;
        public CumleKurmaPlayScene gameRef;
        public GameObject particleHolder;

        public void Build(CumleKurmaQuestionDm model)
        {
            words = model.GetWords();
            if (wordViewList != null)
                ViewListUtils.ClearViewList(wordViewList);
            wordViewList = new List<CumleKurmaWordView>();
            float posX = 0;

            foreach (var wordModel in words)
            {
                var wordview = Instantiate(wordViewPrefab, transform, false);

                wordview.gameObject.SetActive(true);
                wordview.InitView(wordModel, this);
                wordViewList.Add(wordview);

                // Provisional positions before the shuffle; LayoutWords sets the real ones a frame
                // later.
                wordview.gameObject.SetAnchorPosX(posX);
                posX += wordview.rectTr.rect.width + paddingX;

                // Listeners are added after InitView because InitView creates new event objects,
                // which would drop any listener added earlier.
                wordview.onDrag.AddListener(OnWordDrag);
                wordview.onDown.AddListener(OnWordDragBegin);
                wordview.onUp.AddListener(OnWordDragEnd);
            }

            wordViewList.Shuffle();
            var prove = ProveShuffle();
            // ProveShuffle is true once the order differs from the reference. The loop reshuffles
            // at most 100 more times, so a single word, or words whose checkWord values are all
            // equal, leave the row in the reference order.
            for (int i = 0; !prove && i < 100; prove = ProveShuffle())
            {
                Debug.Log("tekrar dagıtılıyor  : " + i);
                i++;
                wordViewList.Shuffle();
            }

            // Slot numbers follow the shuffled list, with slot 0 on the far left.
            int o = 0;
            foreach (var wv in wordViewList)
            {
                wv.orderIndex = o;
                o++;
            }

            wordViewPrefab.gameObject.SetActive(false);
            // LayoutWords waits until the end of the frame, so widths from the layout marked for
            // rebuild in InitView are used.
            StartCoroutine(LayoutWords());
        }

        private bool ProveShuffle()
        {
            // Returns true at the first index whose checkWord differs: reference [A,B,C] against
            // [A,C,B] differs at index 1.
            for (int i = 0; i < wordViewList.Count; i++)
            {
                var correctWord = words[i].checkWord;
                var shuffled = wordViewList[i].model.checkWord;
                if (correctWord != shuffled)
                    return true;
            }

            return false;
        }

        public void InitContainer(CumleKurmaPlayScene cumleKurmaPlayScene)
        {
            gameRef = cumleKurmaPlayScene;
        }

        void OnWordDragEnd(CumleKurmaWordView arg)
        {
            // Undoes OnWordDragBegin, which blocked every tile except the held one.
            foreach (var wordView in wordViewList)
            {
                wordView.canDrag = true;
            }

            // Stops the previous relayout so that only one runs.
            if (reloayutCoruitine != null)
                StopCoroutine(reloayutCoruitine);
            GmEffectPlayer.ins.PlayDelayed("Update2", 0.3f);
            reloayutCoruitine = StartCoroutine(RelayoutLayoutWords());
            StartCoroutine(CheckWordsOrder());
        }

        /// <summary>
        /// Slides each tile to the slot its correctIndex names without changing orderIndex; this
        /// needs correctIndex values to be unique from 0 to n-1, or SingleOrDefault fails.
        /// </summary>
        public void ShowAnswerAction()
        {
            float posX = 0;
            for (int i = 0; i < wordViewList.Count; i++)
            {
                var nextOne = wordViewList.SingleOrDefault(x => x.correctIndex == i);
                nextOne.MovePosX(posX);
                posX += nextOne.rectTr.rect.width + paddingX;
            }
        }

        public IEnumerator CheckWordsOrder()
        {
            yield return new WaitForSeconds(0.5f);
            bool wrongOrder = false;
            // For each slot i, compares the tile that belongs there (correctIndex i) with the tile
            // now there (orderIndex i) by checkWord, so two tiles with the same checkWord in
            // swapped places still count as correct.
            for (int i = 0; i < wordViewList.Count; i++)
            {
                var leftOne = wordViewList.SingleOrDefault(x => x.correctIndex == i);
                var rightOne = wordViewList.SingleOrDefault(x => x.orderIndex == i);
                if (leftOne.model.checkWord != rightOne.model.checkWord)
                {
                    wrongOrder = true;
                    break;
                }
            }

            if (wrongOrder == false)
            {
                QuestionCompleted();
            }
        }

        void QuestionCompleted()
        {
            gameRef.QuestionCompleted();
        }

        private void OnWordDragBegin(CumleKurmaWordView arg)
        {
            GmEffectPlayer.ins.Play("turn_card");
            // Blocks dragging of every other tile while this one is held.
            foreach (var wordView in wordViewList)
            {
                if (wordView != arg)
                    wordView.canDrag = false;
            }

            // Leaves the held tile under the pointer, because RelayoutAction skips tiles whose
            // isDown is set.
            RelayoutAction();
        }

        void OnWordDrag(CumleKurmaWordView wordView)
        {
        }

        public IEnumerator LayoutWords()
        {
            yield return new WaitForEndOfFrame();
            float posX = 0;
            foreach (var wordView in wordViewList)
            {
                wordView.SetGridAnchorPosX(posX);

                posX += wordView.rectTr.rect.width + paddingX;
            }

            // Drops the gap after the last tile: widths 100 and 60 give posX 176 and a container
            // width of 168.
            containerWidth = (posX - paddingX);
            var selfRectTr = transform as RectTransform;
            var selfSizeDelta = selfRectTr.sizeDelta;
            selfSizeDelta.x = containerWidth;
            selfRectTr.sizeDelta = selfSizeDelta;

            var parentWidth = (transform.parent as RectTransform).rect.width;
            // Places the row's left edge so the row is centred: a parent 600 wide gives (600 −
            // 168) / 2 = 216.
            var posxx = ((parentWidth) - containerWidth) / 2f;
            selfRectTr.anchoredPosition = new Vector2(posxx, 0);
        }

        /// <summary>
        /// The target takes the sibling's buffered x and the sibling moves right by the target's
        /// width plus the gap: sibling at 100 and target 80 wide give target 100 and sibling 188.
        /// Swapping orderIndex lets RelayoutAction settle both.
        /// </summary>
        public void ShiftRight(CumleKurmaWordView target, CumleKurmaWordView sibling)
        {
            var siblingBufferxPosx = sibling.bufferPosX;
            target.bufferPosX = siblingBufferxPosx;
            var targetNewPos = siblingBufferxPosx + target.rectWidth + paddingX;
            sibling.bufferPosX = targetNewPos;

            var targetOrderIndex = sibling.orderIndex;
            sibling.orderIndex = target.orderIndex;
            target.orderIndex = targetOrderIndex;

            RelayoutAction();
        }

        /// <summary>
        /// The target's buffer advances by the sibling's width plus the gap, and the sibling goes
        /// to its old x minus the target's width and the gap; orderIndex is swapped as in
        /// ShiftRight.
        /// </summary>
        public void ShiftLeft(CumleKurmaWordView target, CumleKurmaWordView sibling)
        {
            var targetBufferPosx = sibling.bufferPosX;
            target.bufferPosX += sibling.rectWidth + paddingX;
            var siblingPosx = targetBufferPosx - target.rectWidth - paddingX;
            sibling.bufferPosX = siblingPosx;

            var targetOrderIndex = sibling.orderIndex;
            sibling.orderIndex = target.orderIndex;
            target.orderIndex = targetOrderIndex;

            RelayoutAction();
        }

        public IEnumerator RelayoutLayoutWords()
        {
            yield return new WaitForEndOfFrame();
            RelayoutAction();
        }

        /// <summary>
        /// Walks slots 0 to n-1 and places each tile at a running x. A held tile is not moved, but
        /// its width is still counted, so its slot stays open: widths 100, 60 and 80 give x values
        /// 0, 108 and 176.
        /// </summary>
        private void RelayoutAction()
        {
            float posX = 0;
            for (int i = 0; i < wordViewList.Count; i++)
            {
                var nextOne = wordViewList.SingleOrDefault(x => x.orderIndex == i);
                if (nextOne.isDown == false)
                    nextOne.MovePosX(posX);
                posX += nextOne.rectTr.rect.width + paddingX;
            }
        }
    }
}
