/*
 * Gives the rest of the app static entry points for the single message box. Each call first makes
 * sure a live MessageBoxView exists through InitView, then hands the message and callbacks to it.
 * The mediator instance is fetched lazily from Facade and cached in _ins. The dialog helpers wrap
 * the caller's callback so the box hides itself before that callback runs.
 */
using System;
using App.EvneMex;
using Assets.Scripts.Common.FenbetoMvc.Core;
using App.Dm;
using Assets.Scripts.Common.FenbetoMvc;
using Assets.Scripts.Common.CommonUI.UIComps;
using UnityEngine;
using UniRx;
using DG.Tweening;

namespace App.Comp
{
    public class MessageBoxMed : PrefabMediator<MessageBoxView>
    {
        public static string NAME = "MessageBox";
        private static MessageBoxMed _ins;

        public MessageBoxMed() : base(NAME, ViewSetMethod.FromResFolder) { }

        public override bool IsSingle => true;

        public static void ShowAlert(string message, Action<int> onClick = null)
        {
            ins.InitView();

            // Showing is deferred to a subscription on the view's StartAsObservable stream instead
            // of running at once; ShowInfo does the same, while ShowMapInfo and the dialog helpers
            // call the view directly.
            ins.view.StartAsObservable().Subscribe(x =>
            {
                ins.view.ShowAlert(message, onClick);
            });
        }

        public void InitView()
        {
            // A view that finished its hide animation has destroyed its GameObject and set
            // isDestroyed, so it is dropped and a fresh one is created from the prefab.
            if (view == null || view.isDestroyed == true)
            {
                view = null;
                FindAndCreateView();
                view.gameObject.SetActive(true);
            }
            else
            {
                if(view.IsHiding() == true)
                {
                    // Killing without completing skips the sequence's final callback, which would
                    // otherwise destroy the object that is about to be reused.
                    view.hideAnimSeq.Kill(false);
                }
            }
        }

        public static void ShowInfo(string message, float lifeTime = 3, MessageBoxAlign aligmnet = MessageBoxAlign.None)
        {
            ins.InitView();

            ins.view.StartAsObservable().Subscribe(x =>
            {
                ins.view.ShowInfoMessage(message, lifeTime, aligmnet);
            });
        }

        public static void ShowMapInfo(string message, float lifeTime = 3)
        {
            ins.InitView();
            ins.view.ShowInfoMessage(message, lifeTime, MessageBoxAlign.None);
        }

        public static void ShowCustomOpts(string message, string[] optList, Action<int> optClickAction = null, bool horizontalButtonLayout = true)
        {
            ins.InitView();

            Action<int> funcAction = (act) =>
            {
                //dismiss
                ins.view.HideView();

                if (optClickAction != null)
                {
                    optClickAction.Invoke(act);
                }
            };

            ins.view.ShowCustomDialog(message, optList, funcAction, horizontalButtonLayout);
        }

        public static void ShowYesNo(string message, Action yesAction = null, Action noAction = null)
        {
            ins.InitView();
            Action<int> funcAction = (act) =>
            {
                //dismiss
                ins.view.HideView();

                // act is the integer the button holder reported, which for fixed buttons is the
                // enum value cast to int; 500 runs noAction, 300 runs yesAction, and any other
                // value only hides the box.
                if (act == 500 && noAction != null)
                {
                    noAction.Invoke();
                }
                else if (act == 300 && yesAction != null)
                {
                    yesAction.Invoke();
                }
            };

            MessageBoxBtnType[] visibleButtons = new MessageBoxBtnType[2]{
                    MessageBoxBtnType.Yes,
                    MessageBoxBtnType.No
                };

            ins.view.ShowDialog(message, visibleButtons, funcAction);
        }

        public static MessageBoxMed ins
        {
            get
            {
                if (_ins == null)
                {
                    // Cached after the first lookup, so later calls skip the Facade.
                    _ins = Facade.ins.GetMediator<MessageBoxMed>();
                }

                return _ins;
            }
        }

        public override void DestroyView(bool delay = true)
        {
            Debug.Log("destroy called ..........");
            base.DestroyView(delay);
        }

        public override string GetPrefabPath()
        {
            return "Panels/MessageBox";
        }
    }
}
