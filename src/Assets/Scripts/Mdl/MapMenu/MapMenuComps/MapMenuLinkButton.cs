/*
 * Map button that opens a URL. InitButton runs in Awake: it hides the button unless its language
 * matches the current one, finds the collider, and replaces the URL with a localised one when
 * urlKey is set. Input code calls CheckPoint with a world point, and a hit opens the URL. On PC,
 * hovering adds a glow and plays a help sound, and after 1.2 seconds of hover the bubble shows the
 * title. Leaving fades the glow out and cancels the pending sound.
 */
using App.EvneMex;
using App.Comp;
using App.Dm;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Cinemachine;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Common.Extensions.GameObjectExt;


namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
    /// <summary>
    /// CheckPoint depends on this collider, so Unity adds one if it is missing.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class MapMenuLinkButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IMapMenuButton
    {
        GameObject IMapMenuButton.gameObject => gameObject;
        Transform IMapMenuButton.transform => base.transform;
        public string url;
        public string urlKey;
        public RallarexLang lang;
        public BoxCollider2D _collider;
        public Color glowColor = Color.white;
        /// <summary>
        /// Realtime at which the hover bubble should appear; null means none is pending.
        /// </summary>
        float? pointerEnterDuration;
        /// <summary>
        /// Filled on the first pointer enter and reused on later hovers.
        /// </summary>
        SpriteRenderer[] childRendererList;
        public string helpSoundKey;
        public MapLocBubbleRegion bubbleRegion;
        /// <summary>
        /// The Update bubble uses this field, while GetTitle builds a localised title from urlKey
        /// instead.
        /// </summary>
        public string title = "empty title";
        private void Awake()
        {
            InitButton();
        }
        void Start()
        {
        }
        public void InitButton()
        {   
            // Buttons for other languages deactivate themselves in Awake and stay hidden.
            if (LangDm.GetLang() != lang)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            if (_collider == null)
            {
                _collider = GetComponent<BoxCollider2D>();                
            }

            var url = this.url;
            // A non-blank urlKey replaces the inspector URL with its localised value, which
            // ButtonHitAction then opens.
            if (!string.IsNullOrWhiteSpace(urlKey))
            {
                url = LangDm.TLcl(urlKey);
                this.url = url;
            }
        }
        public bool CheckPoint(Vector2 point)
        {
            if (this._collider == null)
            {
                return false;
            }
            var bounds = this._collider.bounds;
            // The point must be in world space. A hit also runs the action, so CheckPoint both
            // tests and clicks.
            if (this._collider.OverlapPoint(point))
            {
                ButtonHitAction();
                return true;
            }
            return false;
        }
        public void ButtonHitAction()
        {
            var url = this.url;
            Debug.Log(name + "  click edildi..." + url);
            // An empty URL is only logged.
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }

        void Update()
        {
            // The time is cleared before the bubble call, so the bubble shows once per hover.
            // PcMapMenuBubbleComp.instance must exist at that moment.
            if (pointerEnterDuration.HasValue && pointerEnterDuration <= Time.realtimeSinceStartup)
            {
                pointerEnterDuration = null;
                PcMapMenuBubbleComp.instance.OnButtonHover(this.transform, this.title);
            }
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            // For example, entering at 10.0 s shows the bubble at 11.2 s if the pointer is still
            // over the button.
            pointerEnterDuration = Time.realtimeSinceStartup + 1.2f;
            if (childRendererList == null)
            {
                childRendererList = transform.GetComponentsInChildren<SpriteRenderer>();
            }
            if (RallarexConfig.isPc)
            {
                foreach (var item in childRendererList)
                {
                    // GetOrCreate reuses the glow component added on an earlier hover.
                    var effect = item.gameObject.GetOrCreate<SpriteGlow.SpriteGlowEffect>();
                    effect.GlowColor = this.glowColor;
                    effect.GlowBrightness = 1.1f;
                    effect.OutlineWidth = 1;
                    effect.AlphaThreshold = 0;
                    effect.DrawOutside = true;
                    effect.EnableInstancing = true;
                    effect.FadeIn();
                }

                if (!string.IsNullOrEmpty(helpSoundKey))
                {
                    HelpSoundPlayer.Play(helpSoundKey, .2f);
                }
            }
        }

        public MapLocBubbleRegion GetBubbleRegion()
        {
            return bubbleRegion;
        }

        public string GetTitle()
        {
            // Looks up urlKey plus "Title" and falls back to "empty..." when there is no entry.
            return LangDm.ins.Lcl(urlKey + "Title","empty...");
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving before 1.2 seconds cancels the pending bubble.
            pointerEnterDuration = null;
            
            if (RallarexConfig.isPc)
            {
                // Guards the case where the pointer leaves without an earlier enter having filled
                // the list.
                if (childRendererList != null)
                {
                    foreach (var item in childRendererList)
                    {
                        var effect = item.gameObject.GetOrCreate<SpriteGlow.SpriteGlowEffect>();
                        effect.FadeOut();
                    }
                }
                
                HelpSoundPlayer.KillWaitingAct();
            }

        }
    }
}
