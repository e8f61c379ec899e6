/*
 * Static toast manager that shows one toast at a time. A request made while a toast is active is
 * queued. Otherwise it loads the ScalingToast prefab, instantiates it under Alc.ins when that
 * exists, and starts a UniRx coroutine timer. When the timer ends, the view is destroyed and the
 * next queued toast is shown, which starts its own timer. Dismiss drops the queue, DismissNext
 * advances it, and ids let callers target or suppress a specific toast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.App.Comp.Notifier;
using App.Dm;
using UniRx;
using UnityEngine;

public class Toast
{
    public static bool isActive { get; private set; }
    public static ToastView toastCanvas { get; private set; }
    public static ToastVm ShowInfo(string message,float duration) {
          return Show(message,duration,ToastType.MESSAGE);
    }
   public static ToastVm ShowError(string message,float duration) {
          return Show(message,duration,ToastType.ERROR);
    }
     public static ToastVm ShowWarning(string message,float duration) {
          return Show(message,duration,ToastType.WARNING);
    }
    private static Queue<ToastVm> toastQueue = new Queue<ToastVm>();
    public static ToastVm Show(string message, float duration, ToastType type, int size)
    {
        var toastVm = new ToastVm(message, duration, type, size);
        // Queued requests return their view model at once, even though nothing is displayed yet.
        if (isActive)
        {
            toastQueue.Enqueue(toastVm);
            return toastVm;
        }
        var t = Resources.Load(Paths.GetNotifierPrefabPath("ScalingToast"));

        // With no prefab, nothing becomes active and the queue is left untouched.
        if (t == null)
            return null;

        GameObject o = null;
        if (Alc.ins)
        {
            o = UnityEngine.Object.Instantiate(t, Alc.ins.transform) as GameObject;
        }else {

             o = UnityEngine.Object.Instantiate(t) as GameObject;

        }

        toastCanvas = o.GetComponent<ToastView>();
        toastCanvas.InitView(toastVm);
       

        isActive = true;
        // Kept in a static field because the coroutine takes no parameters.
        durationSecs = duration;
        // The subscription is stored so that Dismiss and DismissNext can cancel the pending timer.
        currentTimer = Observable.FromCoroutine(DestroyToast).Subscribe();

        return toastVm;
    }
    public static ToastVm Show(string message, float duration, ToastType type)
    {
        return Show(message, duration, type, DEFAULT_SIZE);
    }
    public const int DEFAULT_SIZE = 20;
    private static float durationSecs;
     private static IDisposable currentTimer;
    static IEnumerator DestroyToast()
    {
        yield return new WaitForSeconds(durationSecs);
         toastCanvas.DestroyView();
        isActive = false;

        // Showing the dequeued item calls Show again, which sets isActive and starts a new timer,
        // so the queue drains one toast per duration.
        if (toastQueue.Count > 0)
        {
            var data = toastQueue.Dequeue();
            Toast.Show(data.toastMessage, data.toastDuration, data.toastType, data.toastSize);
        }
    }
      public static bool Dismiss(int id) {

        // GetCurrentToastId gives -1 when nothing is shown, so Dismiss(-1) then falls through to
        // Dismiss(), which returns false.
        if (GetCurrentToastId() == id) {
           return  Dismiss();
        }
        return false;
    }
    /// <summary>
    /// Besides closing the current toast, this empties the queue, so no pending toast appears
    /// afterwards.
    /// </summary>
    public static bool Dismiss() {
        
        if (isActive) {
              isActive = false;
              toastCanvas.DestroyView();
                currentTimer.Dispose();
                toastQueue.Clear();
                return true;
        }
        return false;

    }

    /// <summary>
    /// Returns true only when a queued toast replaced the closed one. With an empty queue, the
    /// current toast is still closed but the result is false.
    /// </summary>
    public static bool DismissNext() {
        
        if (isActive) {
               isActive = false;
              toastCanvas.DestroyView();
                currentTimer.Dispose();
              
             if (toastQueue.Count > 0)
                {
                    var data = toastQueue.Dequeue();
                    Toast.Show(data.toastMessage, data.toastDuration, data.toastType, data.toastSize);
                
                    return true;
                }
                return false;
              
        }
        return false;

    }

    public static int GetCurrentToastId() {
        if (!isActive)
            return -1;

        // The flag can be set while the view object is gone, for example after it is destroyed
        // elsewhere, so the Unity null check guards the id read.
        if (toastCanvas)
        {
            return toastCanvas.model.id;
        }
        {
            return -1;
        }

    }
      /// <summary>
      /// Only the displayed toast's id is compared, not queued ones. Example: while toast 5 shows,
      /// ShowOnce with id 5 logs and returns null, and id 6 is shown or queued.
      /// </summary>
      public static ToastVm ShowOnce(string message, float duration,int id,ToastType toastType) {

        if (GetCurrentToastId() != id)
        {
            var data =  Show(message, duration, toastType);
            data.id = id;
            return data;
        }
        else {
            Debug.Log("Toast bloke edildi...  : " + id);
            return null;
        }
    }
    }
