/*
 * Example button that swaps its main image among four sprites keyed by group id. When
 * App.Dm.LangDm.IsTr is set, it also shows a separate trImage for the answer toggle. InitButton
 * stores the sprites in spriteMap under the same keys that a group model's id must use, starts on
 * the "yl" sprite, and then runs base InitButton. UpdateSprites is overridden to do nothing, so
 * the base sprite pairs are never switched. The group and answer overrides replace the base
 * tinting and sprite swaps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbParts.EbExampleButtons
{
    public class EbExampleButton2 : EbExampleBaseButton
    {
        public Image trImage;
        EbSprite trSp;
        EbSprite bsSp;
        EbSprite ylSp;
        EbSprite snSp;
        EbSprite orSp;

        Dictionary<string, EbSprite> spriteMap;

        public override void InitButton(EbExampleButtonVM _model, EbExamplePanelModel _parentModel)
        {
            var provider = EbAssetProvider.current;
            var no = _model.imgNo;

            spriteMap = new Dictionary<string, EbSprite>();

            // Without IsTr, trImage is hidden and no tr sprite is loaded.
            if (App.Dm.LangDm.IsTr)
            {
                trSp = provider.CreateEbSprite("tr", no);

                trImage.preserveAspect = true;
                trImage.sprite = trSp.sprite;
            }
            else
            {
                trImage.gameObject.SetActive(false);
            }

            bsSp = provider.CreateEbSprite("bs", no);
            ylSp = provider.CreateEbSprite("yl", no);
            snSp = provider.CreateEbSprite("sn", no);
            orSp = provider.CreateEbSprite("or", no);

            spriteMap["bs"] = bsSp;
            spriteMap["yl"] = ylSp;
            spriteMap["sn"] = snSp;
            spriteMap["or"] = orSp;

            this.targetImage.sprite = ylSp.sprite;
            targetImage.preserveAspect = true;

            base.InitButton(_model, _parentModel);
        }

        protected override void UpdateSprites()
        {
        }

        /// <summary>
        /// groupDm.id must be one of the four spriteMap keys; any other id throws
        /// KeyNotFoundException. isGroupSelect is not set here.
        /// </summary>
        public override void GroupSelectAction(EbExampleGroupModel groupDm)
        {
            var sp = spriteMap[groupDm.id];

            targetImage.sprite = sp.sprite;
        }

        public override void GroupDeSelectAction()
        {
            // Only clears the flag; the group sprite stays until another sprite is set.
            this.isGroupSelect = false;
        }

        public override void ToggleAnswer(bool state)
        {
            // Ignored for disabled cells and when IsTr is false, because trImage is hidden in that
            // case.
            if (model.enable && App.Dm.LangDm.IsTr)
            {
                this.trModeActive = state;

                if (state)
                {
                    trImage.gameObject.SetActive(true);
                    return;
                }

                trImage.gameObject.SetActive(false);
            }
        }
    }
}
