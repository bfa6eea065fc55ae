// Stand-in for DigitalRuby EZThread (asset-store threading helper), written from its callers (VideoPlayerThumbVLC,
// EZThreadDemoScript): work on a worker thread, a result handed to a callback on the main thread, actions queued for
// the main thread, and threads that run an action again and again. The main-thread queue is run by a MonoBehaviour
// the stand-in puts in the scene (object "EZThread") in its Update, once a frame; its threads end with that object
// (a new scene, the end of the program).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace DigitalRuby.Threading
{
    public static class EZThread
    {
        static EZThreadDispatcher dispatcher;

        /// <summary>The scene's dispatcher (made when missing: call on the main thread).</summary>
        static EZThreadDispatcher Dispatcher
        {
            get
            {
                if (dispatcher == null) dispatcher = new GameObject("EZThread").AddComponent<EZThreadDispatcher>();
                return dispatcher;
            }
        }

        /// <summary>Runs the action on a worker thread (an exception is logged as Unity logs one from a script).</summary>
        public static void ExecuteInBackground(Action action)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            });
        }

        /// <summary>Runs the work on a worker thread, then hands its result to the callback on the main thread.</summary>
        public static void ExecuteInBackground(Func<object> action, Action<object> completion)
        {
            var d = Dispatcher;
            ExecuteInBackground(() =>
            {
                object result = action();
                if (completion != null) d.Enqueue(() => completion(result));
            });
        }

        /// <summary>Queues the action for the main thread: it runs in the next Update of the player loop.</summary>
        public static void ExecuteOnMainThread(Action action)
        {
            Dispatcher.Enqueue(action);
        }

        /// <summary>
        /// Starts a thread that runs the action again and again until the scene ends: with synchronizeWithUpdate, once
        /// each frame (each Update lets it run once); without, as fast as it goes (a millisecond apart here).
        /// </summary>
        public static void BeginThread(Action action, bool synchronizeWithUpdate)
        {
            Dispatcher.Loop(action, synchronizeWithUpdate);
        }
    }

    /// <summary>The stand-in's part of the scene: runs the main-thread queue each frame and paces the synchronized threads.</summary>
    public class EZThreadDispatcher : MonoBehaviour
    {
        readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        readonly CancellationTokenSource end = new CancellationTokenSource();
        readonly SemaphoreSlim frame = new SemaphoreSlim(0);
        int synchronizedThreads;

        internal void Enqueue(Action action) => mainThread.Enqueue(action);

        internal void Loop(Action action, bool synchronizeWithUpdate)
        {
            var token = end.Token;
            if (synchronizeWithUpdate) Interlocked.Increment(ref synchronizedThreads);
            new Thread(() =>
            {
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        if (synchronizeWithUpdate) frame.Wait(token);
                        else Thread.Sleep(1);
                        action();
                    }
                }
                catch (OperationCanceledException) { }
                catch (Exception e) when (!(e is ThreadAbortException)) { Debug.LogException(e); }
            }) { IsBackground = true, Name = "EZThread" }.Start();
        }

        void Update()
        {
            int n = synchronizedThreads - frame.CurrentCount;
            if (n > 0) frame.Release(n);
            while (mainThread.TryDequeue(out var action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        void OnDestroy() => end.Cancel();
    }
}
