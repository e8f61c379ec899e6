/*
 * Acts as one clickable place on the map menu, of type game, LMS content or link. InitButton,
 * called while the grid is built, looks up the scene tree entry by the enum name and sets the
 * title, whether the content is published, and whether it is accessible through a purchase receipt
 * or its demo flag. CheckPoint hit-tests a world point and runs ButtonHitAction, which shows a
 * coming-soon alert or a purchase dialog, or fires a start command. Hovering adds a glow and a
 * help sound on PC and, after 1.2 seconds, asks PcMapMenuBubbleComp to show the title.
 */
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.MapMenu
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class MapMenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IMapMenuButton
    {
        public string title = "empty title";
        public MapMenuButtonType buttonType;
        public Color glowColor = Color.white;

        [HideInInspector] public string key = "";

        public static bool blockAction;
        public BoxCollider2D _collider;

        public GameName gameName;
        public LmsName lmsName;
        public string linkKey;
        private SpriteRenderer[] childRendererList;


        public bool isGlowEffectAnimations = true;


        private bool hasContent;
        public MapLocBubbleComp locBubble;
        /// <summary>
        /// Real time at which the hover bubble should appear; null while no hover is pending.
        /// </summary>
        private float? pointerEnterDuration;
        public MapLocBubbleRegion bubbleRegion;
        private bool accesible;
        /// <summary>
        /// Set by MakeVisibleOnce; hover-triggered animations only run after the button's children
        /// have been revealed.
        /// </summary>
        private bool isSetVisibleOnce;

        private void Start()
        {
            pointerEnterDuration = null;
            if (_collider == null)
            {
                _collider = GetComponent<BoxCollider2D>();
            }
        }

        /// <summary>
        /// Link buttons return early with published true but hasContent false, so CheckPoint never
        /// reports a hit for them.
        /// </summary>
        public void InitButton()
        {
            SceneGroupDm scen = null;
            if (buttonType == MapMenuButtonType.Link)
            {
                published = true;
                return;
            }

            if (buttonType == MapMenuButtonType.Game)
            {
                // The key is the enum member name, looked up in the scene tree as a game group.
                key = gameName.ToString();
                scen = ResManager.ins.dm.sceneTree.GetGameGroup(key);

                if (scen != null)
                {
                    // A game entry without parameters counts as published.
                    if (scen.groupParams != null)
                    {
                        published = scen.GetParams<GameParams>().published;
                    }
                    else
                    {
                        published = true;
                    }
                }
                else
                {
                    Debug.Log(key + " isimli key dm bulunamadı");
                }
            }
            else
            {
                key = lmsName.ToString();
                scen = ResManager.ins.dm.sceneTree.GetLmsGroup(key);
                // A missing scene entry is reported by the warning below.
                if (scen != null)
                {
                    published = scen.GetParams<LmsBookParams>().published;
                }
            }


            // With no scene entry the method stops here: hasContent stays false, and access and
            // the help sound key are left unset.
            if (scen != null)
            {
                title = scen.title;
                hasContent = true;
            }
            else
            {
                Debug.LogWarning(name + " viewine baglı  : " + key + " keyinde xmlde tanımlı nod yok");
                return;
            }


            // A stored receipt unlocks everything; otherwise only entries with demo enabled are
            // accessible.
            if (PaymentDm.hasReceip)
            {
                accesible = true;
            }
            else
            {
                accesible = scen.guardedParams.demoEnable;
            }

            helpSoundKey = key;
        }


        /// <summary>
        /// Uses realtimeSinceStartup, so the 1.2 second hover delay ignores Time.timeScale.
        /// Example: entering at 10.0 shows the bubble on the first frame at or after 11.2, unless
        /// OnPointerExit clears the deadline first.
        /// </summary>
        void Update()
        {
            if (pointerEnterDuration != null && pointerEnterDuration.Value <= Time.realtimeSinceStartup)
            {
                pointerEnterDuration = null;
                PcMapMenuBubbleComp.instance.OnButtonHover(transform, title);
            }
        }

        /// <summary>
        /// Reveals the children hidden during grid setup only once; later calls do nothing.
        /// </summary>
        public void MakeVisibleOnce()
        {
            if (!isSetVisibleOnce)
            {
                isSetVisibleOnce = true;
                transform.SetActivateAllChilds(true);
            }
        }


        /// <summary>
        /// Returns true and runs the button action only when a collider exists, the button has
        /// scene content and the point lies inside the collider.
        /// </summary>
        public bool CheckPoint(Vector2 point)
        {
            if (_collider == null) return false;

            if (!hasContent) return false;

            if (_collider.OverlapPoint(point))
            {
                ButtonHitAction();
                return true;
            }

            return false;
        }

        public MapLocBubbleRegion GetBubbleRegion()
        {
            return bubbleRegion;
        }

        public string GetTitle()
        {
            return title;
        }

        public void ButtonHitAction()
        {
            if (buttonType == MapMenuButtonType.Link)
            {
                Debug.Log("link button click " + name);
                return;
            }

            // The published check comes first, so unpublished content shows the coming-soon alert
            // even when it has not been bought.
            if (!published)
            {
                MessageBoxMed.ShowAlert(LangDm.ins.Lcl("coming_soon_click_desc"), null);
                return;
            }

            // Opens the purchase dialog that matches the content type instead of starting the
            // content.
            if (!accesible)
            {
                var notif = new IAPDialogTrigger(null,null);
                if (buttonType == MapMenuButtonType.Lms)
                {
                    notif.LmsContentTriggerAction();
                }
                else
                {
                    notif.GameTriggerAction();
                }
                return;
            }


            // Starts the content by firing a command with the key set in InitButton.
            if (buttonType == MapMenuButtonType.Lms)
            {
                Facade.ins.Fire(new LmsStartCommand()
                {
                    lmsName = this.key
                });
            }
            else if (buttonType == MapMenuButtonType.Game)
            {
                Facade.ins.Fire(new GameStartCommand()
                {
                    gameName = key
                });
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            pointerEnterDuration = Time.realtimeSinceStartup + 1.2f;

            // The renderer list is gathered once, on the first hover, and reused on later hovers
            // and on exit.
            if (childRendererList == null)
            {
                childRendererList = transform.GetComponentsInChildren<SpriteRenderer>();

                // When glow is turned off for animations, renderers whose parent holds an
                // F2UAnimator are left out of the glow.
                if (!isGlowEffectAnimations)
                {
                    List<SpriteRenderer> targets = new List<SpriteRenderer>();
                    foreach (var child in childRendererList)
                    {
                        var main = child.transform.parent.GetComponent<Assets.Scripts.Common.FlashToUnity.F2UAnimator>();
                        if (main == null)
                        {
                            targets.Add(child);
                        }
                    }

                    childRendererList = targets.ToArray();
                }
            }

            if (AlcConfig.isPc)
            {
                foreach (var child in childRendererList)
                {
                    // Each renderer gets a glow effect with the same settings, which is then faded
                    // in.
                    var glow = child.gameObject.GetOrCreate<SpriteGlow.SpriteGlowEffect>();

                    glow.GlowColor = glowColor;
                    glow.GlowBrightness = 1.1f;
                    glow.OutlineWidth = 1;
                    glow.AlphaThreshold = 0.0f;
                    glow.DrawOutside = true;
                    glow.EnableInstancing = true;
                    glow.FadeIn();
                }


                if (!string.IsNullOrEmpty(helpSoundKey))
                {
                    HelpSoundPlayer.Play(helpSoundKey, 0.2f);
                }
            }

            // Animations start on hover only after the cell has revealed this button.
            if (isSetVisibleOnce)
            {
                BeginAnimations();
            }
        }

        /// <summary>
        /// Calls BeginAnimation on each F2UMapComp below this button; GetComponentsInChildren
        /// without the includeInactive flag skips inactive ones.
        /// </summary>
        public void BeginAnimations()
        {
            var f2u = transform.GetComponentsInChildren<F2UMapComp>();
            if (f2u != null && f2u.Length > 0)
            {
                foreach (var comp in f2u)
                {
                    comp.BeginAnimation();
                }
            }
        }

        /// <summary>
        /// Cancels any pending bubble and, on PC, fades out the glows added on enter and drops the
        /// waiting help sound.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            pointerEnterDuration = null;

            if (AlcConfig.isPc)
            {
                if (childRendererList != null)
                {
                    foreach (var child in childRendererList)
                    {
                        var glow = child.gameObject.GetOrCreate<SpriteGlow.SpriteGlowEffect>();
                        glow.FadeOut();
                    }
                }


                HelpSoundPlayer.KillWaitingAct();
            }
        }

        /// <summary>
        /// Set by InitButton and read by ButtonHitAction.
        /// </summary>
        public bool published;
        public string helpSoundKey;

        /// <summary>
        /// The explicit interface members return the component's own transform and GameObject.
        /// </summary>
        Transform IMapMenuButton.transform
        {
            get { return transform; }
        }

        GameObject IMapMenuButton.gameObject
        {
            get { return gameObject; }
        }
    }
}
