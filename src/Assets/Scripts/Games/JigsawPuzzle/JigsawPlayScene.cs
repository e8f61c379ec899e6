/*
 * Runs one jigsaw stage. The scene registers itself as the static instance that cells call back
 * into, and loads the game bundle once the scene has started. On each Restart it clears the old
 * pieces, builds a new PuzzleTable for the level's difficulty and spawns one JigsawCellView per
 * piece. New pieces are first shown in their solved layout; then the board zooms out and the
 * pieces scatter at random. Each connection reported by a cell recounts the grouped cells to drive
 * the progress bar and, once all cells are grouped, the scoring and score screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.CommonUI;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.JigsawPuzzle.gameModel;
using Assets.Scripts.Mdl.Reward;
using App.EvneMex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Media.Sound;
using FENBETO.PixelWorks;
using UniRx;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Games.JigsawPuzzle
{
    public class JigsawPlayScene : MultiStageBaseGameScene<JigsawDm, JigsawDm, JigsawStageDm>, IGameTimerListener
    {
        public Texture2D refTexture;
        public Texture2D sourceTexture;

        private PuzzleTable tableDm;
        public JigsawCellView cellPrefab;
        /// <summary>
        /// Indexed [row, column]; BuildNewGrid fills it and ClearCurrentGame empties it.
        /// </summary>
        public JigsawCellView[,] viewList;
        public static Vector2 gridSize;
        private int restartCount;
        private int initialScore;
        private float passedTime;

        private BundleResDm dataBundle;
        [FormerlySerializedAs("boardRefRt2")] public RectTransform grid;
        private bool isPlaying;

        /// <summary>
        /// Set in SetSceneDm and cleared in DestroyGame; cells reach the scene and its magnet view
        /// through this field.
        /// </summary>
        public static JigsawPlayScene instance;
        public JigsawMagnetView magnetView;
        public Image hintImg;
        public CanvasGroup hintImgParent;
        private Sequence showAnswerSequence;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            restartCount = 0;
            instance = this;
            
            Debug.Log("hi there whats app................................");
            // ObservableStartAction is passed as the completion callback, so the grid size is read
            // only after the scene's start has run.
            StartAsObservable().Subscribe(x =>
            {
            }, ObservableStartAction);
        }

        protected void ObservableStartAction()
        {
            // Cached statically; the table builder and the random scatter both use it.
            gridSize = grid.rect.size;
            dataBundle = sceneDm.GetBundle("game_jigsaw");
            hintImgParent.alpha = 0;
            this.hintImgParent.gameObject.SetActive(false);
            this.Restart();
        }

        public override void Restart()
        {
            // All reset work is wrapped in one action so it can run either directly or through the
            // ad call.
            var restartAction = new System.Action(() =>
            {
                base.Restart();
                var targetStage = currentLevel;
                var spriteName = targetStage.iconName;
                sfx.Play("harp4", 1f);
                ClearCurrentGame();
                var sourceSprite = dataBundle.LoadAsset<Sprite>(spriteName);
                hintImg.sprite = sourceSprite;
                hintImg.preserveAspect = true;
                // The score base grows with the square of the difficulty; for example, difficulty
                // 3 gives 900.
                initialScore = targetStage.difficulty * targetStage.difficulty * 100;
                passedTime = 0;

                this.StartCoroutine(BuildNewGrid(sourceSprite));
                restartCount++;
            });
            // About half of all restarts pass the reset to ShowRewardOrInterstitalAd instead of
            // running it directly.
            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(restartAction);
            }
            else
            {
                restartAction();
            }
        }

        public void RestartAction()
        {
            Restart();
        }

        /// <summary>
        /// Destroys each piece using the counts in JigsawMetrics and nulls its slot; nothing
        /// happens before the first build.
        /// </summary>
        void ClearCurrentGame()
        {
            if (viewList != null)
            {
                var bound0 = viewList.GetLength(0);
                var bound1 = viewList.GetLength(1);
                for (int x = 0; x < JigsawMetrics.rowCount; x++)
                {
                    for (int y = 0; y < JigsawMetrics.colCount; y++)
                    {
                        Destroy(viewList[x, y].gameObject);
                        viewList[x, y] = null;
                    }
                }
            }
        }


        /// <summary>
        /// Visits every cell and returns those that match the condition; callers also use the
        /// predicate for side effects, returning false when they only want to act on each cell.
        /// </summary>
        public List<JigsawCellView> FilterCells(Func<JigsawCellView, bool> condition )
        {
            var tempList = new List<JigsawCellView>();
            for (int x = 0; x < JigsawMetrics.rowCount; x++)
            {
                for (int y = 0; y < JigsawMetrics.colCount; y++)
                {
                    var cell = viewList[x, y];
                    if( condition(cell) ) tempList.Add(cell);
                }
            }
            return tempList;
        }
        
        IEnumerator BuildNewGrid(Sprite imgSource)
        {
            this.coinProgressView.ResetView();
            this.isPlaying = true;
            
            var imageFactory = new PwPixelRegionFactory( imgSource.texture );
            tableDm = new PuzzleTable(gridSize);
            
            // Difficulty 1 and 2 have their own generators; any other value builds the level 3
            // layout.
            if (currentLevel.difficulty == 1)
            {
                tableDm.GenerateForLevel1();
            } else if (currentLevel.difficulty == 2)
            {
                tableDm.GenerateForLevel2();
            }
            else
            {
                tableDm.GenerateForLevel3();
            }

            viewList = new JigsawCellView[PuzzleTable.rowCount, PuzzleTable.colCount];

            for (int x = 0; x < PuzzleTable.rowCount; x++)
            {
                for (int y = 0; y < PuzzleTable.colCount; y++)
                {
                    var _dm = tableDm.pieces[x, y];
                    // Each instance is activated explicitly because the prefab itself is
                    // deactivated after the first build.
                    var _view = (JigsawCellView)Instantiate(cellPrefab, grid);
                    _view.gameObject.SetActive(true);
                    
                    viewList[x, y] = _view;
                    _view.InitView(_dm, imageFactory, dataBundle);
                    // Pieces start at their solved positions so the whole picture is visible
                    // before they scatter.
                    _view.MoveToInitialPosition(false);
                }
            }

            cellPrefab.gameObject.SetActive(false);

             // After 1.4 s the board zooms to 70% of its fit scale; after another second the
             // pieces scatter.
             yield return new WaitForSeconds(1.4f);
             magnetView.SetScaleWithTween(magnetView.fitScale * 0.7f);
             yield return new WaitForSeconds(1f);
             
             this.RandomDistribute();
        }

        void RandomDistribute()
        {
            for (int x = 0; x < PuzzleTable.rowCount; x++)
            {
                for (int y = 0; y < PuzzleTable.colCount; y++)
                {
                    var cellV0 = viewList[x, y];
                    var targetPosX = 0f;
                    var targetPosY = 0f;
                    // Targets span 1.4 times the grid size minus one cell width; for example, a
                    // 1000-wide grid with 250-wide cells gives x in [0, 1150].
                    targetPosX = Random.Range(0, gridSize.x * 1.4f - JigsawMetrics.cellCenterWidth);
                    targetPosY = Random.Range(0, gridSize.y * 1.4f - JigsawMetrics.cellCenterWidth);

                    var dleayVal = (float)x * y / PuzzleTable.rowCount;
                    var dl2 = PuzzleTable.colCount;
                    // InOutBack overshoots slightly at both ends of the one-second move.
                    cellV0.rectTr.DOAnchorPos(new Vector2(targetPosX, targetPosY), 1f).SetEase(Ease.InOutBack);
                }
            }
        }

        public void ShowHintImageAction()
        {
            // A hint that is already playing is not restarted.
            if (this.showAnswerSequence != null && showAnswerSequence.IsActive() && showAnswerSequence.IsPlaying())
            {
                return;
            }

            // The predicate returns false, so this call only fades every piece out.
            this.FilterCells(x =>
            {
                x.FadeOut();
                return false;
            });
            
            this.hintImgParent.gameObject.SetActive(true);
            // Places the hint image above every piece in the grid.
            this.hintImgParent.transform.SetSiblingIndex( grid.childCount - 1 );
            // Timeline: a 0.6 s fade in and a 2 s hold, then the pieces fade back in, a 0.6 s fade
            // out follows, and finally the hint is deactivated.
            var sea = DOTween.Sequence();
            sea.Append(hintImgParent.DOFade(1, 0.6f));
            sea.AppendInterval(2);
            sea.AppendCallback(() =>
            {
                this.FilterCells(x =>
                {
                    x.FadeIn();
                    return false;
                });
            });
            sea.Append(hintImgParent.DOFade(0, 0.6f));
            sea.onComplete = () =>
            {
                this.hintImgParent.gameObject.SetActive(false);
            };

            this.showAnswerSequence = sea;
        }

        public void OnTimeOut()
        {
            
        }

        public void Tick(float time)
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (isPlaying)
            {
                // Accrues only while isPlaying, which BuildNewGrid sets and GameCompleteAction
                // clears; the score formula reads it.
                passedTime += Time.deltaTime;
            }
        }

        public override void DestroyGame()
        {
            instance = null;
            base.DestroyGame();
        }

        public IEnumerator GameCompleteAction()
        {
            this.isPlaying = false;
            yield return new WaitForSeconds(1f);
            // Coins scale with difficulty; for example, difficulty 3 gives 18.
            rs.AddSkillCoin(currentLevel.difficulty * 6);

            GameScoreVM vm = RewardService.ins.CreateGameScoreVM();
            vm.isWin = true;
            vm.showNextStageBtn = true;
            if (initialScore < 0)
            {
                initialScore = 0;
            }
            // Example: level index 3 and difficulty 2 (initialScore 400), finished in 8 s. 20/8 =
            // 2.5 truncates to 2, so the score is 80 + 800 = 880. Any time over 20 s leaves the
            // time term at 0.
            vm.score = 10 * (currentLevel.index + 5) + (initialScore * (int) (20f/passedTime));
            // Always three stars.
            vm.starCount = (int)System.Math.Floor(3d);
            gameDm.OnCurrentModelCompleted(vm.starCount);
            starter.ShowScoreScreen(vm);
        }

        public void OnCellConnected(JigsawCellView targetView, JigsawCellView siblingView)
        {
            // Counts the pieces that belong to any group and sends each of them to sibling index
            // 1, below the loose pieces.
            var list1 = this.FilterCells(x =>
            {
                if (x.groupDm != null)
                {
                    x.transform.SetSiblingIndex(1);
                    return true;
                }
                else
                {
                    return false;
                }
            });
            
            // The stage completes once every piece is in a group.
            if (list1.Count == JigsawMetrics.cellCount)
            {
                this.StartCoroutine(this.GameCompleteAction());
            }
            
            // Example: 6 grouped cells out of 16 reports 0.375.
            var progressValue = (float)list1.Count / JigsawMetrics.cellCount;
            this.coinProgressView.ProgressTo(progressValue);
        }
    }
}
