/*
 * Handles trigger contacts on the hero's hit collider. Contacts count only from objects named
 * "renderer", only while playing, and not during the predator-hit blink. A sea star is collected
 * and grants a life. Any other non-prey fish counts as a predator hit; prey is ignored here.
 */
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.HamHam.playObjects;
using UnityEngine;

namespace Assets.Scripts.Games.HamHam.hero
{
    public class HamHamHeroHitChecker : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.gameObject.name == "renderer")
            {
                if (!HamHamPlayScene.ins || HamHamPlayScene.ins.gameDm == null)
                    return;

                var hero = HamHamPlayScene.ins.hero;
                if(hero.onPrefatorHitState== false && HamHamPlayScene.ins.isPlaying)
                {
                    // The fish view is expected on the parent of the collider object named
                    // "renderer".
                    var comp = collision.gameObject.transform.parent.GetComponent<HamHamFishView>();

                    if (comp.animalName == SeaAnimalName.SeaStar)
                    {
                        comp.GetComponent<HamHamSeaStarView>().OnHit();
                        hero.GainLive();
                        return;
                    }

                    if (!comp.isPrey)
                        hero.OnHitPredator(comp);
                }
            }
        }
    }
}
