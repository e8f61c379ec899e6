/*
 * Plays a frame-by-frame sprite animation from an XML frame list and one source texture, drawing
 * into a SpriteRenderer or a UI Image. InitAnimationData must run first: it parses the frames with
 * StarlingRevisedDataParser, sets the timing and picks or creates the drawing target.
 * StartAnimation arms playback. Update then counts down one frame time per step and calls
 * RenderIndex, which crops each texture region once, caches the sprite by region index and assigns
 * it. Looping, yoyo playback and the start and end events are handled in Update.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.FlashToUnity.F2UAnimComps;
using Assets.Scripts.Common.FlashToUnity.F2UDm;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Scripts.Common.FlashToUnity
{
    public class F2UAnimator : MonoBehaviour
    {
        #region Serialized fields

        /// <summary>
        /// Frames per second: at 18, each frame waits 1/18 ≈ 0.056 s, and 36 frames last 2 s.
        /// </summary>
        public int frameRate = 18;
        public bool autoPlay = true;
        public float moveScale = 1f;

        [HideInInspector]
        public F2UAnimComps.F2UClickAndPlay clickComponent;

        [FormerlySerializedAs("targetSprite")]
        public SpriteRenderer targetRenderer;
        public Image targetUiImage;

        [FormerlySerializedAs("sourceImg")]
        public Texture2D sourceTexture;
        /// <summary>
        /// Parsed frames, including repeat copies; it stays null until InitAnimationData succeeds,
        /// and while it is null Update does nothing.
        /// </summary>
        private List<F2UFrame> sequence;
        private int currentIndex;
        /// <summary>
        /// Update needs both flags: _isReady follows camera visibility and is also set by
        /// StartAnimation, while _animActive tells whether playback is running.
        /// </summary>
        private bool _isReady;
        private bool _animActive;
        private float _frameWaitTime;
        public bool looping;
        private int startFrame;
        public TextAsset xmlData;
        private int regionCount;
        public bool yoyo;
        public UnityEvent onEndOfFrame;
        public UnityEvent onStartOfFrame;
        /// <summary>
        /// Cropped sprites keyed by region index, so all frames that share a region share one
        /// sprite.
        /// </summary>
        private Dictionary<int, Sprite> pool;
        [HideInInspector] public Vector3 targetStartPos;
        [HideInInspector]
        public bool isPlaying { get; private set; }
        private F2UFrame currentFrame;

        [HideInInspector]
        public F2UAnimComps.F2UAnimLoopController loopController;

        public int frameCount { get; private set; }
        [HideInInspector]
        public float animDuration { get; private set; }

        #endregion

        #region Unity methods

        private void Start()
        {
            InitAnimationData();
            // With autoPlay the animation is armed even if loading failed, because Update checks
            // sequence. Otherwise, if a texture is set, frame 0 is drawn as a still, and
            // onStartOfFrame does not fire because isPlaying is still false.
            if (autoPlay)
                StartAnimation();
            else if (sourceTexture)
                RenderIndex(0);
        }

        public void InitAnimationData()
        {
            // Runs only once. Later calls return here, and outside the editor xmlData is cleared
            // after parsing, so the parsed list is the only copy.
            if (this.sequence != null)
            {
                return;
            }
            if (this.xmlData != null)
            {
                F2UDm.StarlingRevisedDataParser parser = new F2UDm.StarlingRevisedDataParser();
                parser.Parse(this.xmlData.text);
                this.sequence = parser.res;
                if (!Application.isEditor)
                {
                    this.xmlData = null;
                }
                this.regionCount = parser.regionList.Count;
            }
            else
            {
                Debug.Log(base.name + " xml data hatası");
                return;
            }
            if (this.sequence == null)
            {
                Debug.Log(base.name + " xml data hatası");
            }

            isPlaying = false;
            this._frameWaitTime = 1f / this.frameRate;
            this.frameCount = this.sequence.Count;
            this.animDuration = this.frameCount * this._frameWaitTime;
            this.startFrame = 0;
            this.pool = new Dictionary<int, Sprite>();
            if (this.targetRenderer == null && this.targetUiImage == null)
            {
                GameObject srObj = new GameObject("spriteRenderer");
                srObj.transform.parent = base.transform;
                this.targetRenderer = srObj.AddComponent<SpriteRenderer>();
            }

            // A UI Image takes precedence over a SpriteRenderer when both are set.
            if (this.targetUiImage != null)
            {
                isUIAnimation = true;
                this.targetUiImage.preserveAspect = true;
                this.targetStartPos = this.targetUiImage.transform.localPosition;
                // usePositionController must be set before this runs, because the controller is
                // attached only here.
                if (usePositionController)
                {
                    var controller = this.GetOrAddcomponent<F2UCanvasPositionController>();
                    controller.InitController(this.targetUiImage);
                    this.positionController = controller;

                }

            }
            else
            {
                this.targetStartPos = this.targetRenderer.transform.localPosition;
                if (usePositionController)
                {
                    var controller = this.GetOrAddcomponent<F2UWordPositionController>();
                    controller.InitController(this.targetRenderer);
                    this.positionController = controller;
                }

            }
        }



        private T GetOrAddcomponent<T>() where T : UnityEngine.Component
        {
            // Reuses a component of type T already on this GameObject or adds one, so no second
            // controller is added.
            T item = this.gameObject.GetComponent<T>();
            if (item)
                return item;
            return this.gameObject.AddComponent<T>();
        }

        void ResetWaitTime()
        {
            _frameWaitTime = 1f / this.frameRate;
        }

        /// <summary>
        /// Clearing currentFrame turns off the repeat-frame skip in RenderIndex, so the requested
        /// frame is redrawn even when it repeats the one on screen.
        /// </summary>
        public void GotoFrame(int index)
        {
            //force
            currentFrame = null;
            if (this.sequence != null)
                RenderIndex(index);
        }

        public void RenderIndex(int index)
        {
            // Fires on each draw of index 0 while playing. At the end of a yoyo's backward pass, 0
            // is drawn and then drawn again as startFrame, so it fires twice.
            if (index == 0 && isPlaying && onStartOfFrame != null)
                onStartOfFrame.Invoke();
            string name = "sprite_" + index;
            Sprite sprite = null;
            F2UFrame newFrame = this.sequence[index];

            // A repeat of the frame on screen draws nothing and only restarts the wait, and
            // currentFrame is left unchanged. For frames 4, 5 and 6, where 5 and 6 repeat 4, both
            // are skipped after 4 is drawn.
            if (currentFrame != null && newFrame.refIndex > -1 && newFrame.refIndex == currentFrame.index)
            {
                ResetWaitTime();
                return;
            }

            currentFrame = newFrame;
            int id = newFrame.region.index;
            this.pool.TryGetValue(id, out sprite);
            if (sprite == null)
            {
                // With no cached sprite and no texture, it returns without drawing or resetting
                // the wait, leaving the previous image on screen.
                if (sourceTexture == null)
                {
                    return;
                }
                if (usePositionController)
                {
                    sprite = F2UTextureCropper.CropRegAsSprite(this.sourceTexture, newFrame);
                }
                else
                {
                    sprite = F2UTextureCropper.CropAsSprite(this.sourceTexture, newFrame);
                }

                // The sprite takes the name of the first frame that cropped it, even though later
                // frames using the same region reuse it.
                sprite.name = name;
                this.pool[id] = sprite;
                // Once every region is cached during play, the texture is no longer needed and its
                // reference is dropped. With 12 regions, this happens after the 12th distinct
                // region is cropped.
                if (this.pool.Count == this.regionCount && Application.isPlaying)
                {
                    this.sourceTexture = null;
                }
            }

            if (isUIAnimation == false)
                targetRenderer.sprite = sprite;
            else
                targetUiImage.sprite = sprite;

            if (usePositionController)
            {
                this.positionController.UpdatePosition(newFrame);
            }


            // Each drawn frame sets the wait to exactly one frame time and carries no lateness
            // over, so at most one frame is drawn per Update and a low frame rate slows the
            // animation rather than skipping frames.
            ResetWaitTime();
        }

        public void StartAnimation()
        {
            this.isPlaying = true;
            ResetWaitTime();
            // A zero wait makes the next Update draw startFrame at once. Calling this during
            // playback restarts from startFrame, and _isReady is set even while off camera.
            this._frameWaitTime = 0;
            this.currentIndex = this.startFrame;
            this._animActive = true;
            this._isReady = true;
        }

        private bool isUIAnimation = false;
        bool backwardMoving;

        void Update()
        {
            if (!_animActive || !_isReady || !enabled || this.sequence == null || !isActiveAndEnabled)
            {
                return;
            }
            _frameWaitTime -= Time.deltaTime;
            if (_frameWaitTime <= 0)
            {
                if (backwardMoving == false)
                {
                    if (this.currentIndex < frameCount)
                    {
                        this.RenderIndex(currentIndex);
                        currentIndex++;

                        return;
                    }
                    if (onEndOfFrame != null)
                        onEndOfFrame.Invoke();

                    // if animation looping enabled, set current frame to first, stop otherwise
                    if (looping)
                    {
                        // Yoyo applies only with looping. With 4 frames it plays 0 1 2 3, then 3 2
                        // 1 0, then 0 1 2 3 again, so each end frame is shown twice and
                        // onEndOfFrame fires at both ends.
                        if (yoyo)
                        {
                            backwardMoving = true;
                            currentIndex = frameCount - 1;
                            this.RenderIndex(currentIndex);
                            currentIndex--;
                        }
                        else
                        {
                            currentIndex = startFrame;
                            this.RenderIndex(currentIndex);
                            currentIndex++;
                        }

                        return;
                    }
                    isPlaying = false;
                    _animActive = false;
                }
                else
                {
                    if (currentIndex > -1)
                    {
                        this.RenderIndex(currentIndex);
                        currentIndex--;

                        return;
                    }
                    if (onEndOfFrame != null)
                        onEndOfFrame.Invoke();

                    backwardMoving = false;
                    currentIndex = startFrame;
                    this.RenderIndex(currentIndex);
                    currentIndex++;
                }
            }
        }

        /// <summary>
        /// The next index to draw: after frame 3 is shown going forward it reads 4, and going
        /// backward it reads 2.
        /// </summary>
        public int currentFrameIndex { get { return currentIndex; } }

        void OnDestroy()
        {
            if (this.pool != null)
            {
                this.pool.Clear();
                this.pool = null;
            }
            if (this.sequence != null)
            {
                this.sequence.Clear();
                this.sequence = null;
            }
            if (this.onEndOfFrame != null)
            {
                this.onEndOfFrame.RemoveAllListeners();
                this.onEndOfFrame = null;
            }
        }

        /// <summary>
        /// Playback pauses when off camera. Update does nothing until it is visible again.
        /// </summary>
        void OnBecameInvisible()
        {
            _isReady = false;
        }

        void OnBecameVisible()
        {
            _isReady = true;
        }

        #endregion

        #region for position control

        /// <summary>
        /// Selects the cropper used in RenderIndex and turns on UpdatePosition after each drawn
        /// frame. It is read in InitAnimationData, so set it before that runs.
        /// </summary>
        public bool usePositionController = false;
        public F2UPositionControllerBase positionController;

        #endregion
    }
}
