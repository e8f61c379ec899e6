/*
 * Queue item that downloads a URL with ObservableWWW once Start is called, and reports done when
 * the request finishes or fails. OnReay and the virtual done property are hooks for subclasses.
 * Stop disposes the request subscription and clears the result.
 */
using System;
using Assets.Scripts.Common.RallarexProgressQueue.Core;
using Assets.Scripts.Common.Log;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Common.RallarexProgressQueue
{
    public class WWWQueItem : IProgressQueueItem
    {
        protected string url;
        string _name;

        bool _done = false;

        public WWW www;

        IDisposable disposable;

        public WWWQueItem(string url, string name)
        {
            this._done = false;
            this.url = url;
            _name = name;
        }

        public virtual bool done => _done;

        public string name
        {
            get => _name;
            set => _name = value;
        }

        public void Start()
        {
            Debug.Log("uyrl a   " + url);
            disposable = ObservableWWW.GetWWW(url)
                .Subscribe(
                    x =>
                    {
                        if (x.isDone)
                        {
                            _done = true;
                            www = x;

                            OnReay();
                        }
                    },
                    exc =>
                    {
                        RallarexLogger.Error("dosya indirme hatası " + url);
                        // A failure also sets done, so a ProgressQueue moves on; www stays null in
                        // this case.
                        _done = true;
                    },
                    () =>
                    {
                    });
        }

        public virtual void OnReay()
        {
        }

        public virtual void Destroy()
        {
            // disposable is assigned only in Start, so Start must have run before Stop or Destroy.
            disposable.Dispose();
            www = null;
        }

        public void Stop()
        {
            Destroy();
        }
    }
}
