/*
 * Tests UniRx behaviour in two parts. Start pushes a few values through a Subject with side-effect
 * operators. It then wraps a download coroutine as an IObservable<float> that emits a byte delta
 * each frame. The download writes to a temporary file and moves it to rxTest.dat in the persistent
 * data path only when it succeeds and is large enough. The on-screen button disposes the
 * subscription, which cancels the coroutine's token and sends it down its abort path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Dm;
using UnityEngine;
using UniRx;
using App.Comp;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
public class RxTester : MonoBehaviour
{

    /// <summary>
    /// Shared with DownloadNode so each exit path can dispose the request and clear this field.
    /// </summary>
    UnityWebRequest currentWebRequest;
    /// <summary>
    /// Holds the previous downloadedBytes reading, so the running total can be turned into a
    /// per-frame delta.
    /// </summary>
    ulong lastByteValue;
    ulong downloadedBytesTemp;
    ulong downloadedBytes;

    
    IObservable<float> currentCoroutine;

    IDisposable disp;
    
    void Start()
    {
        var subject = new Subject<float>();
     subject.DoOnCompleted(() => {
           Debug.Log("complete oldu 0");
       });
     subject.DoOnCompleted(() => {
        Debug.Log("complete oldu 1");
    });
     subject.Do((x=> {
        Debug.Log("dop _________________");
    }));
      subject.Do((x=> {
        Debug.Log("dopp _________________");
    }));
           subject.Last((f => true));
      subject.Subscribe();   
      subject.OnNext(0);
        subject.OnNext(1.0f);
        subject.OnNext(2.0f);
        subject.OnCompleted();
        subject.Dispose();
        Debug.Log("hi");
       var url =  "http://files.example/FileUpload/File/setup.rar";
        // FromCoroutine passes the coroutine an observer and a cancellation token; the download
        // starts only when Subscribe runs on the next line.
        currentCoroutine= Observable.FromCoroutine<float>((observer, cancellationToken)=>DownloadNode(url,observer,cancellationToken));
        disp =currentCoroutine.Subscribe(x=>Debug.Log(x + $" __   on next "),()=> Debug.Log("download completed"));
    }

    /// <summary>
    /// Used only in the progress log line.
    /// </summary>
    ulong totalBytes = 131072;
    void Update()
    {
      
    }

    private void OnGUI()
    {
        if (GUI.Button(new Rect(10,10,120,40),"iptal et"))
        {
            disp.Dispose();
        }
    }

    IEnumerator DownloadNode(String url,IObserver<float> observer,System.Threading.CancellationToken cancellationToken)
    {
        var writePath = System.IO.Path.Combine(Application.persistentDataPath, "rxTest.dat");
        RallarexFileInfo fi = new RallarexFileInfo(writePath);
        // The download goes to a .bck file beside the target, so a partial file never sits at
        // writePath.
        var tempWritePath = fi.dirPath+"/433"+fi.name + ".bck";

        var dirRef = fi.dirPath;
        if (!System.IO.Directory.Exists(dirRef))
        {
            System.IO.Directory.CreateDirectory(dirRef);
        }

        // A leftover temporary file from an earlier run is deleted, and a failed delete is only
        // logged. Cookies are then cleared before the new request.
        if (System.IO.File.Exists(tempWritePath))
        {
            try
            {
               Debug.Log("dosya silindi : " + tempWritePath);
               System.IO.File.Delete(tempWritePath);
            }
            catch (Exception e)
            {
               Debug.Log("exc " + e.Message);
            }

            yield return new WaitForEndOfFrame();
           
        
            UnityWebRequest.ClearCookieCache(new Uri(url));
            UnityWebRequest.ClearCookieCache();
            yield return new WaitForEndOfFrame();
            Debug.Log(url + "için cache temizlendi ");
        }

        Debug.Log("url " + url + " indirliyor");
        currentWebRequest = new  UnityWebRequest(url,"GET");
        currentWebRequest.useHttpContinue = false;
        currentWebRequest.disposeDownloadHandlerOnDispose = true;
        // removeFileOnAbort makes Abort delete the partly written temporary file.
        var handler = new DownloadHandlerFile(tempWritePath);
        handler.removeFileOnAbort = true;
        currentWebRequest.downloadHandler = handler;
        var req = currentWebRequest.SendWebRequest();





        // Each frame emits the bytes received since the previous frame. For example, readings of
        // 1000 and then 4096 emit 3096. The loop also exits once the subscription is disposed.
        while (!req.isDone && !cancellationToken.IsCancellationRequested)
        {
            var val = (currentWebRequest.downloadedBytes - lastByteValue);
            lastByteValue = currentWebRequest.downloadedBytes;
            downloadedBytesTemp += val;

            Debug.Log(downloadedBytesTemp + " : " +  totalBytes + "  indiriliyor ..."+cancellationToken.IsCancellationRequested);
            observer.OnNext(val);
            yield return null;
        }

        // Cancellation aborts and disposes the request, then completes the observer instead of
        // sending an error.
        if (cancellationToken.IsCancellationRequested)
        {
            Debug.Log("iptal edildi............");
            currentWebRequest.Abort();
            handler.Dispose();
            currentWebRequest.Dispose();
            Debug.Log("dispose edildi");
            yield return new WaitForEndOfFrame();
            currentWebRequest = null;
            handler = null;
            
            if (System.IO.File.Exists(tempWritePath))
            {
                try
                {
                    Debug.Log("dosya silindi");
                }
                catch (Exception e)
                {
                    Debug.Log("exc " + e.Message);
                }

               
            }
            observer.OnCompleted();
            yield break;
        }

        // On failure the user sees a localized alert, with the URL and error text added in the
        // editor. The temporary file is removed and the observer receives an error.
        if (currentWebRequest.isNetworkError || currentWebRequest.isHttpError)
        {
            Debug.LogWarning(currentWebRequest.error);

            string erMsg = LangDm.ins.Lcl("msg_down_net_error_occurred");
            if (Application.isEditor)
            {
                erMsg = erMsg + "\n" + url;
            }

            MessageBoxMed.ShowAlert(erMsg);
            string exMessage = "Video İndirilemedi";
            if (Application.isEditor)
            {
                exMessage = exMessage + " yol : " + url + "  "+ currentWebRequest.error;
            }

            currentWebRequest.Dispose();
            currentWebRequest = null;

            if (System.IO.File.Exists(tempWritePath))
            {
                Debug.Log("delete edilmeye calisiyr");
                System.IO.File.Delete(tempWritePath);
            }
            observer.OnError(new Exception(exMessage));
        }
        else
        {
            
            downloadedBytes += currentWebRequest.downloadedBytes;
            handler.Dispose();
           currentWebRequest.Dispose();
           currentWebRequest = null;
           yield return null;
           System.IO.FileInfo fiDown = new System.IO.FileInfo(tempWritePath);
            // Files under 40000 bytes stop here and stay at the temporary path; the observer
            // receives no completion.
            if (fiDown.Length < 40000)
            {
                yield break;
               
            }

            try
            {
                // A file left at writePath by an earlier run is replaced; a move failure is
                // reported as an error.
                if (System.IO.File.Exists(writePath))
                {
                    System.IO.File.Delete(writePath);
                }
                System.IO.File.Move(tempWritePath, writePath);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
                observer.OnError(e);
                yield break;
            }
          
            downloadedBytesTemp  =  downloadedBytes;

            Debug.Log(url + " indirmesi tamamlandı ");
            
            Debug.Log("yazılan path");
            Debug.Log(writePath);
            observer.OnCompleted();
        }    
        
        
        
    }
}
