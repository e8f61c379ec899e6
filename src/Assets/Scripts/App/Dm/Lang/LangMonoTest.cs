/*
 * Test MonoBehaviour for UniRx and coroutines. On Start it logs, makes a Subject<int> with a
 * subscriber that logs each value and completion, and wraps that subject with a three-second
 * Timeout. It then starts TestCR, which logs once per frame for a few frames.
 */
using App.Dm;
using System;
using System.Collections;
using UniRx;
using UnityEngine;
namespace Assets.Scripts.App.Dm.Lang
{
    public class LangMonoTest : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("_start_");

            Subject<int> testStream = new Subject<int>();

            testStream.Subscribe(x => { Debug.Log("change olayı" + x); }, () => { Debug.Log("completed"); });

            var newStream = testStream.Timeout(TimeSpan.FromSeconds(3));

           StartCoroutine(TestCR());
        }


        IEnumerator TestCR()
        {
            yield return null;

            Debug.Log("hi 0");

            // The loop yields one frame before each log and breaks after logging index 11, so
            // indices 0 through 11 are logged over twelve frames.
            for (int i = 0; ; i++)
            {
                yield return null;
                Debug.Log("hi index : " + i);
                if (i > 10)
                {
                    break;
                }
            }
            Debug.Log("hi end ");
        }


    }
}
