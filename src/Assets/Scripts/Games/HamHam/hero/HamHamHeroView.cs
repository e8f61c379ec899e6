/*
 * Holds the hero's form states, with one of them active at a time. Start gives each state its
 * index and a link back to this view, then enters state 0. SetState does nothing if the index is
 * already active; otherwise it exits the old state before entering the new one. OnHitPredator
 * reports the hit to the scene and blinks the sprite. onPrefatorHitState stays true while the
 * blink plays, and the hit checker and the states read it to ignore contacts.
 */
using Assets.Scripts.Games.HamHam.playObjects;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.HamHam.hero
{
    public class HamHamHeroView : MonoBehaviour
    {
        public HamHamHeroState currentState;
        public List<HamHamHeroState> stateList;
        public int currentStateIndex;
        Sequence hitPredatorSequence;

        void Awake()
        {
        }

        void Start()
        {
            for (int i = 0; i < stateList.Count; i++)
            {
                var state = stateList[i];
                state.stateIndex = i;
                state.hero = this;
            }

            // States are set up before state 0 is entered, so EnterState runs with hero already
            // assigned.
            SetState(0);
        }

        public void SetState(int index)
        {
            if(currentState)
            {
                if(currentState.stateIndex== index)
                {
                    return;
                }else{
                    currentState.ExitState();
                }
            }
            
            currentState = stateList[index];
            currentState.EnterState();
            currentStateIndex = index;
        }

        public void GainLive()
        {
            HamHamPlayScene.ins.GainLive();
        }

        public void OnHitPredator(HamHamFishView fishComp)
        {
            HamHamPlayScene.ins.OnHitPredator(fishComp);
            hitPredatorSequence = DOTween.Sequence();
            var renderer = currentState.normalAnim.targetRenderer;

            var duration = 0.2f;

            // There are eight steps of 0.2 s each, alternating fade out and fade in: four blinks
            // over 1.6 s, ending fully visible.
            for (int i = 0; i < 8; i++)
            {
                if (i % 2 == 0)
                {
                    hitPredatorSequence.Append(renderer.DOFade(0, duration));
                }
                else
                {
                    hitPredatorSequence.Append(renderer.DOFade(1, duration));
                }
            }

        }

        public bool onPrefatorHitState
        {
            get
            {
                // This stays false before any predator hit and after the sequence finishes.
                return hitPredatorSequence !=null && hitPredatorSequence.IsPlaying();
            }
        }
    }
}
