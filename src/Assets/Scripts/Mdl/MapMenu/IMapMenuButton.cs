/*
 * Map button contract: a hit action, title and bubble region, plus its Unity transform and
 * GameObject.
 */
using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu {
    public interface IMapMenuButton
    {
        void ButtonHitAction();

        Transform transform { get; }

        GameObject gameObject { get; }

        MapLocBubbleRegion GetBubbleRegion();

        string GetTitle();
    }
}
