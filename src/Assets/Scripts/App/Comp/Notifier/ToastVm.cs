/*
 * Plain state holder for one toast: message, duration, type and font size, plus a currState that
 * ToastView moves through ShowAnimPlaying, Visible, HideAnimPlaying and Destroyed. New instances
 * start OnQueue with id 0.
 */
using UniRx;
using UnityEngine;
namespace Assets.Scripts.App.Comp.Notifier
{
    public class ToastVm 
    {
        public int id;
        public string toastMessage;
        public float toastDuration;
        public ToastType toastType;
        public int toastSize;
        public ToastViewState currState;
        public ToastVm(string mMessage, float mDuration, ToastType mType,int mSize)
        {
            toastMessage = mMessage;
            toastDuration = mDuration;
            toastType = mType;
            toastSize = mSize;
            this.currState = ToastViewState.OnQueue;
            id = 0;
        }
    }
}
