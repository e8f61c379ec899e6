/*
 * Shows a language-specific sprite on this object. The sprite goes on the UI Image, or on the
 * SpriteRenderer when there is no Image. It is the spriteMap entry whose lang equals
 * LangDm.GetLang(). The lookup runs once in Awake, so a later language change leaves the sprite as
 * it is.
 */
using App.Dm;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.App.Comp.AlcUI.LangComps
{
    public class LangImageComp : MonoBehaviour
    {
        private Image imageTarget;

        private SpriteRenderer rendererTarget;

        [SerializeField]
        public List<LangSprite> spriteMap;
        void Awake()
        {

            // The Image takes precedence. rendererTarget is looked up only when no Image exists,
            // and GetSprite and SetSprite check in the same order.
            this.imageTarget = GetComponent<Image>();
            if (this.imageTarget == null)
            {
                rendererTarget = GetComponent<SpriteRenderer>();
            }
            var currLang = LangDm.GetLang();
            // SingleOrDefault throws if two entries share the current language. With no matching
            // entry, the sprite set in the editor stays.
            var match = spriteMap.SingleOrDefault(x => x.lang == currLang);
            if (match != null)
            {
                SetSprite(match.sprite);
            }
        }

        // Use this for initialization
        void Start()
        {


        }

        Sprite GetSprite()
        {
            if (imageTarget)
            {
                return imageTarget.sprite;
            }
            else
            {
                return rendererTarget.sprite;
            }
        }

        void SetSprite(Sprite val)
        {
            if (imageTarget)
            {
                imageTarget.sprite = val;
            }
            else
            {
                rendererTarget.sprite = val;
            }
        }

        [System.Serializable]
        public class LangSprite
        {
            public Sprite sprite;
            public AlcLang lang;
        }



    }
}
