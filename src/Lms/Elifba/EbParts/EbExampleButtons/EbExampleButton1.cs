/*
 * Example button whose four sprites come from atlas lookups by the model's imgNo under four name
 * prefixes. They are assigned before base InitButton, which relies on them to choose and show the
 * normal sprite.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbParts.EbExampleButtons
{
    public class EbExampleButton1:EbExampleBaseButton
    {
        public override void InitButton(EbExampleButtonVM _model, EbExamplePanelModel _parentModel)
        {
            var provider = EbAssetProvider.current;
            var no = _model.imgNo;
            var normalSp = provider.TryGetAtlasSprite("a", no);
            var overSp = provider.TryGetAtlasSprite("ah", no);
            var trNormalSp = provider.TryGetAtlasSprite("atn", no);
            var trOverSp = provider.TryGetAtlasSprite("ath", no);

            this.arNormalSprite = normalSp;
            this.arOverSprite = overSp;
            this.trNormalSprite = trNormalSp;
            this.trOverSprite = trOverSp;

            base.InitButton(_model, _parentModel);
        }
    }
}
