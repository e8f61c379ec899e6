/*
 * Runs one Saklambac level. It loads the level's empty, fill, control and table images from a
 * bundle, places a clickable view over the board for each selected part, and cuts a matching tile
 * from the table image for the sample strip. Taps from the zoomer are hit-tested against the part
 * views: a hit gives coins and progress and adds 10 seconds, and a miss takes 10 seconds off. The
 * shared gameEnded flag stops play after a win, ShowAnswers or a timeout, and a delayed coroutine
 * then shows the score screen. SetSceneDm has to run first, because it registers the timer and tap
 * listeners and builds the level.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using Assets.Scripts.Common.Belnovio;
using FENBETO;
using FENBETO.PixelWorks;
using FENBETO.Sm2D;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacPlayScreen : AbstractGameScene, IGameTimerListener
    {
        public SpriteRenderer greenCirclePrefab;
        public ParticleSystem foundParticlePrefab;
        public ParticleSystem notFoundParticlePrefab;
        public Camera cam;

        public GameObject partsScreenHolder;
        public GameObject partsHolder;
        public SaklambacSamblePartView samplePartViewPrefab;


        public SpriteRenderer mainRenderer;
        private Texture2D textureTable;
        private Texture2D textureControl;
        private Texture2D textureFull;
        private Texture2D textureEmpty;
        private Texture2D textureCover;

        /// <summary>
        /// The level being played. InitCurrentLevel sets it from
        /// SaklambacDm.currentDm.currentLevel, and the click, answer and score code read it.
        /// </summary>
        private SaklambacStateModel currentModel;
        /// <summary>
        /// Count of all parts in the level, not only the selected ones; it is used only as a
        /// multiplier in both score formulas.
        /// </summary>
        private int levelTotalPartCount;

        BundleResDm bundleRes;
        /// <summary>
        /// Both lists are filled together, one entry per selected part; partViewList is hit-tested
        /// on taps and searched in ShowAnswers.
        /// </summary>
        List<SaklambacSamblePartView> sampleViewList;
        List<SaklambacScreenPartView> partViewList;

        public Sm2DSpriteMoveZoom zoomer;
        public GameBackwardTimerVertical timerView;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {


            base.SetSceneDm(sceneDm, starter);
            restartCount = 0;

            // If no game data is loaded yet, it is parsed with a null argument, made current and
            // started at the first stage.
            if (SaklambacDm.currentDm == null)
            {


                int levelIndexToPlay = 0;

                SaklambacDm dm = new SaklambacXmlParser().ParseAs(null);
                GameAbsDm.SetCurrentDm(dm);
                dm.currentLevel = dm.stageList[levelIndexToPlay];

            }

            timerView.RegisterListener(this);

            // Each tap on the zoomable board reaches OnContentClick as a world point.
            zoomer.onTap.AddListener(OnContentClick);
            InitCurrentLevel();
        }

        /// <summary>
        /// Ignores taps after the level ends or while CalvaRex reports it is showing. Otherwise the
        /// first part view whose bounds contain the point counts as a hit, and a point inside no
        /// part counts as a miss.
        /// </summary>
        private void OnContentClick(Vector2 wordPoint)
        {
            if (gameEnded)
            {
                return;
            }

            if (Singleton<CalvaRex>.Instance.isShowing)
            {
                return;
            }
            foreach (SaklambacScreenPartView partView in partViewList)
            {

                if (partView.CheckInBounds(wordPoint))
                {
                    PartViewFoundAction(partView);

                    return;
                }
            }

            WrongClickAction(wordPoint);

        }

        /// <summary>
        /// A miss costs 10 seconds; the miss particle is parented to this scene and moved to the
        /// tapped world position.
        /// </summary>
        private void WrongClickAction(Vector2 wordPoint)
        {
            sfx.Play("Yanlis3");

            var foundParticle = (ParticleSystem)Instantiate(notFoundParticlePrefab, this.transform, false);
            foundParticle.gameObject.SetActive(true);

            foundParticle.transform.position = wordPoint;
            timerView.SubractSeconds(10);
        }

        /// <summary>
        /// The not-found list is read before anything else here. For the final hit to end the
        /// level, the tapped part must already count as found when GetNotFoundParts runs.
        /// </summary>
        private void PartViewFoundAction(SaklambacScreenPartView part)
        {
            if (gameEnded)
            {
                return;
            }
            var model = part.model;

            var notFoundParts = currentModel.GetNotFoundParts();
            this.sfx.Play("levelCompleted");
            this.rs.AddSkillCoin();
            // When every part is found, the timer pauses, input freezes and the win screen
            // follows; any other hit earns 10 extra seconds.
            if (notFoundParts.Count == 0)
            {
                this.gameEnded = true;
                this.timerView.Pause();
                StartCoroutine(GameCompleteAction());
            }
            else
            {
                timerView.AddSeconds(10);
            }

            var foundParticle = (ParticleSystem)Instantiate(foundParticlePrefab, this.transform, false);
            foundParticle.gameObject.SetActive(true);
            foundParticle.transform.position = part.transform.position;

            // Progress is the found share of the selected parts: 5 selected with 2 still hidden
            // gives (5 − 2) / 5 = 0.6.
            int totalFound = currentModel.selectedParts.Count;
            int totalNotFound = notFoundParts.Count;
            float percent = (float)(totalFound - totalNotFound) / totalFound;

            coinProgressView.ProgressTo(percent);
           coinProgressView.AnimateGainParticle();

        }

        /// <summary>
        /// Waits 0.8 s after the last hit, then shows a three-star win with a next-stage button and
        /// records completion. Score is round(seconds left × 0.6) × part count + 25 per part; for
        /// example, 40 s left and 5 parts give 24 × 5 + 125 = 245.
        /// </summary>
        private IEnumerator GameCompleteAction()
        {
            yield return new WaitForSeconds(0.8f);

            var scoreView = RewardService.ins.CreateGameScoreVM();
            scoreView.starCount = 3;
            scoreView.showNextStageBtn = true;
            scoreView.score = (Mathf.Round(timerView.bufferSecond * 0.6f) * levelTotalPartCount) + levelTotalPartCount * 25;
            scoreView.isWin = true;
            this.starter.ShowScoreScreen(scoreView);
            SaklambacDm.currentDm.OnCurrentModelCompleted(scoreView.starCount);



        }

        /// <summary>
        /// Moves the shared game data to the next level. If that level is not accessible it calls
        /// TrayingToPlayInAccessibleLevel; otherwise it rebuilds the board.
        /// </summary>
        public override void PlayNextStage()
        {
            base.PlayNextStage();
            SaklambacDm.currentDm.SetNextLevelModel();

            if (SaklambacDm.currentDm.currentLevel.accessible == false)
            {
                TrayingToPlayInAccessibleLevel();
            }
            else
            {
                InitCurrentLevel();
            }
        }

        /// <summary>
        /// Rebuilds everything for currentLevel: it clears the old views, restarts the timer and
        /// progress, resets the zoom, loads the four images and creates one board view and one
        /// sample tile per selected part. gameEnded is cleared last, once every part view exists.
        /// </summary>
        private void InitCurrentLevel()
        {
            ClearLevelItems();
            timerView.Restart();

            this.coinProgressView.ResetView();

            // PixelToWordPoint multiplies by the same IMG_SCALE, so part positions match the board
            // only at this scale.
            zoomer.ScaleRelCenter(SaklambacConstants.IMG_SCALE, 0f);
            sampleViewList = new List<SaklambacSamblePartView>();
            partViewList = new List<SaklambacScreenPartView>();

            bundleRes = this.sceneDm.GetBundle(SaklambacConstants.BUNLE_KEY);


            var saklambacDm = SaklambacDm.currentDm;
            currentModel = saklambacDm.currentLevel;
            currentModel.PrepareStateModel();
            levelTotalPartCount = currentModel.parts.Count;
            var imgEmptyName = currentModel.emptyImg;
            var imgControlName = currentModel.controlImg;
            var imgTableName = currentModel.sampleImg;
            var imgFillName = currentModel.fillImg;
            // The empty image is what the board shows. The fill and control images supply each
            // part's overlay textures, and the table image supplies the sample tiles.
            var mainSprite = bundleRes.LoadAsset<Sprite>(imgEmptyName);
            mainRenderer.sprite = mainSprite;

            textureEmpty = mainSprite.texture;
            textureControl = bundleRes.LoadAsset<Sprite>(imgControlName).texture;
            textureFull = bundleRes.LoadAsset<Sprite>(imgFillName).texture;
            textureTable = bundleRes.LoadAsset<Sprite>(imgTableName).texture;


            PwPixelRegionFactory factory = new PwPixelRegionFactory(textureEmpty);

            var selectedParts = currentModel.selectedParts;

            // The template is switched on before the loop and off inside it, so it ends hidden
            // once any part has been built.
            samplePartViewPrefab.gameObject.SetActive(true);
            for (int i = 0; i < selectedParts.Count; i++)
            {
                var part = selectedParts[i];
                // Both crops use the same rectangle, with x1 and y2 as origin, so a part's fill
                // and control textures line up.
                Texture2D fullSubTexture = PwTextureCropper.GetSubTexure(textureFull, part.x1, part.y2, part.width, part.height);
                Texture2D controlSubTexture = PwTextureCropper.GetSubTexure(textureControl, part.x1, part.y2, part.width, part.height);
                fullSubTexture.name = "imgObj";

                GameObject screenPartHolder = new GameObject();
                var screenPartView = screenPartHolder.AddComponent<SaklambacScreenPartView>();
                screenPartHolder.transform.SetParent(partsScreenHolder.transform);
                screenPartHolder.name = "sub_img_" + i;

                screenPartView.SetTextures(fullSubTexture, controlSubTexture);


                // The view sits at the part's pixel center mapped to world space; PixelToWordPoint
                // shows the arithmetic.
                var partPoint = PixelToWordPoint(part.centerX, part.centerY);

                screenPartHolder.transform.position = partPoint;
                screenPartHolder.transform.localScale = new Vector3(1, 1, 1);
                int partIndex = part.index;
                // The table image is read as columns TABLE_IMG_WIDTH wide, one per part index,
                // with square tiles: y 100 for the fill sprite and y 0 for the circle sprite. For
                // example, index 3 starts at x 300.
                int sx = partIndex * SaklambacConstants.TABLE_IMG_WIDTH;


                int sy = 100;

                int width = SaklambacConstants.TABLE_IMG_WIDTH;
                int height = SaklambacConstants.TABLE_IMG_WIDTH;

                int sy_fill = 0;
                Sprite fillPartSprite = PwTextureCropper.GetSubSprite(textureTable, sx, sy, width, height);
                Sprite circlePartSprite = PwTextureCropper.GetSubSprite(textureTable, sx, sy_fill, width, height);
                SaklambacSamblePartView samblePartView = Instantiate(samplePartViewPrefab, partsHolder.transform, false);
                samblePartView.gameObject.SetActive(true);
                samblePartView.InitView(fillPartSprite, circlePartSprite, partIndex);


                screenPartView.SetModel(part);
                screenPartView.sampleRef = samblePartView;
                partViewList.Add(screenPartView);
                sampleViewList.Add(samblePartView);
                samplePartViewPrefab.gameObject.SetActive(false);
            }
            gameEnded = false;
        }

        /// <summary>
        /// The lists are null before the first build. Both are created together, so checking one
        /// covers both.
        /// </summary>
        private void ClearLevelItems()
        {
            if (partViewList != null)
            {
                partViewList.ClearViewList();
                sampleViewList.ClearViewList();
            }
        }

        /// <summary>
        /// Scales the pixel by IMG_SCALE, divides by the sprite's pixels per unit and adds the
        /// renderer's bottom-left world corner. Example: pixel (200, 100) at scale 1.46 and 100 ppu
        /// sits at an offset of (2.92, 1.46) from that corner.
        /// </summary>
        public Vector2 PixelToWordPoint(float pointX, float pointY)
        {
            float ppu = this.mainRenderer.sprite.pixelsPerUnit;
            Vector2 offsetPointByPixel = new Vector2(pointX, pointY) * SaklambacConstants.IMG_SCALE;
            offsetPointByPixel = offsetPointByPixel / ppu;
            Vector3 centerPoint = cam.WorldToScreenPoint(mainRenderer.transform.position);
            float sizeX = this.mainRenderer.bounds.size.x;
            float sizeY = this.mainRenderer.bounds.size.y;
            Vector2 lbPoint = this.mainRenderer.transform.position - new Vector3(sizeX / 2, sizeY / 2);
            Vector2 wordPoint = lbPoint + offsetPointByPixel;
            Debug.Log("ppı                ppu pp uı :    " + this.mainRenderer.sprite.pixelsPerUnit);
            return wordPoint;
        }




        #region 

        /// <summary>
        /// Set on a win, on ShowAnswers or on a timeout. Tap handling, Tick and OnTimeOut return
        /// early while it is true, and InitCurrentLevel clears it.
        /// </summary>
        private bool gameEnded;
        public void Tick(float time)
        {
            if (gameEnded)
            {
                return;

            }

        }

        private int restartCount;

        /// <summary>
        /// When RandomUtil.NextBool returns true, an ad is shown first, and the base restart, level
        /// rebuild and counter increment run after it finishes; otherwise they run at once.
        /// </summary>
        public override void Restart()
        {



            Action adsFinishAction = () =>
            {
                base.Restart();


                InitCurrentLevel();

                restartCount++;
            };

            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(adsFinishAction);
            }
            else
            {
                adsFinishAction();
            }
        }

        /// <summary>
        /// Marks every part still hidden with the green circle and ends the level with the timer
        /// paused, without opening a score screen.
        /// </summary>
        public void ShowAnswers()
        {
            this.sfx.Play("Xylo_13");
            var notFoundParts = this.currentModel.GetNotFoundParts();
            foreach (var model in notFoundParts)
            {
                var partView = this.partViewList.SingleOrDefault(x => x.model == model);
                partView.ShowAnswerAction(this.greenCirclePrefab);
            }
            this.gameEnded = true;
            this.timerView.Pause();
        }

        /// <summary>
        /// The ended check keeps a timeout that arrives after a win or ShowAnswers from opening a
        /// second score screen.
        /// </summary>
        public void OnTimeOut()
        {
            if (gameEnded)
            {
                return;
            }
            this.gameEnded = true;
            this.timerView.Pause();
            StartCoroutine(ShowScorePanel());
        }

        /// <summary>
        /// Shows the loss screen after 1.5 s. Stars are ceil(3 × found share): with 5 selected and
        /// 2 found, 3 × 0.4 = 1.2 gives 2 stars, and none found gives 0. Example score: 20 s left,
        /// 8 parts and 2 found give 6 × 8 + 50 = 98.
        /// </summary>
        private IEnumerator ShowScorePanel()
        {
            yield return new WaitForSeconds(1.5f);



            var scoreView = RewardService.ins.CreateGameScoreVM();

            var notFoundParts = this.currentModel.GetNotFoundParts();
            int totalFound = currentModel.selectedParts.Count;
            float percent = (float)(totalFound - notFoundParts.Count) / totalFound;
            percent = 3 * percent;
            scoreView.starCount = Mathf.CeilToInt(percent);
            // Score is round(seconds left × 0.3) × part count + 25 for each part found.
            scoreView.score = (Mathf.Round(timerView.bufferSecond * 0.3f) * levelTotalPartCount) + ((totalFound - notFoundParts.Count) * 25);
            scoreView.isWin = false;

            this.starter.ShowScoreScreen(scoreView);


        }

        #endregion
    }
}
