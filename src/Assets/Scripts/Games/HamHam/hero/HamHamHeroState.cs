/*
 * Represents one visual form of the hero, with a looping normal animation and a one-shot bite
 * animation. Awake makes the bite animation one-shot and returns to the normal animation when it
 * ends. When the trigger meets a prey fish other than a sea star, this spawns a bite effect
 * between the fish and the hero, switches to the bite animation, and tells the play scene the fish
 * was eaten. The same "renderer" name check, blink check and playing check as the hit checker
 * decide which contacts count.
 */
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.HamHam.playObjects;
using UnityEngine;

namespace Assets.Scripts.Games.HamHam.hero
{
    public class HamHamHeroState : MonoBehaviour
    {
        public F2UAnimator hitAnim;
        public F2UAnimator normalAnim;
        public int stateIndex;
        public HamHamHeroView hero;

        bool onEatingState = false;

        void Awake()
        {
            hitAnim.looping = false;
            // When the one-shot bite animation ends, the form swaps back to the normal animation.
            hitAnim.onEndOfFrame.AddListener(OnHitAnimCompleted);
        }

        void OnHitAnimCompleted()
        {
            hitAnim.gameObject.SetActive(false);
            normalAnim.gameObject.SetActive(true);
            normalAnim.StartAnimation();
            onEatingState = false;
        }

        public void EnterState()
        {
            gameObject.SetActive(true);
            hitAnim.gameObject.SetActive(false);
            normalAnim.gameObject.SetActive(true);
            normalAnim.StartAnimation();
        }

        public void ExitState()
        {
            gameObject.SetActive(false);
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.name == "renderer"
                && hero.onPrefatorHitState == false
                && HamHamPlayScene.ins.isPlaying)
            {
                onEatingState = true;
                var comp = collision.gameObject.transform.parent.GetComponent<HamHamFishView>();

                if (comp.isPrey && comp.animalName != SeaAnimalName.SeaStar)
                {
                    // This is a quarter-width offset. localScale.x is ±1 after the mouse follower
                    // flips the hero, so its sign flips the offset; with scale −1 and a sprite 2
                    // units wide, xLength is −1 and the effect moves +0.5 in x.
                    var xLength = hero.transform.localScale.x * normalAnim.targetRenderer.bounds.size.x / 2;

                    // biting bite effect
                    var eatEffectAnim = HamHamPlayScene.ins.prefabProvider.Create<F2UAnimator>("f2u_hero_bite_clip", transform);
                    eatEffectAnim.gameObject.SetActive(true);
                    // The effect starts at the midpoint between the fish and the hero, and its
                    // depth is then set to a fixed 10.
                    var effectPos = (collision.gameObject.transform.position + hero.transform.position) / 2;
                    effectPos.z = 10;
                    effectPos.x = effectPos.x - xLength/2;
                    eatEffectAnim.transform.position = effectPos;
                    
                    // Each effect destroys itself when its clip ends, so effects do not pile up in
                    // the scene.
                    eatEffectAnim.onEndOfFrame.AddListener(() => {
                        Destroy(eatEffectAnim.gameObject);
                    });
                    eatEffectAnim.StartAnimation();

                    // change form
                    normalAnim.gameObject.SetActive(false);
                    hitAnim.gameObject.SetActive(true);
                    hitAnim.StartAnimation();
                    

                    // The eat is reported only after the bite visuals start.
                    HamHamPlayScene.ins.OnEatFish(comp);
                }
            }
        }
    }

   
}
