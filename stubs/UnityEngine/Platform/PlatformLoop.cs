// Stand-in plumbing (no Unity counterpart): polled work of the platform stand-ins (async loads, web requests) that
// runs on the engine's frame loop at EngineHost.FrameUpdate, so results appear between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PlatformLoop
    {
        static readonly List<Func<bool>> polls = new List<Func<bool>>();

        static PlatformLoop()
        {
            EngineHost.FrameUpdate += Run;
            EngineHost.Resetting += polls.Clear;
        }

        // poll runs once per frame until it returns true.
        public static void Add(Func<bool> poll) => polls.Add(poll);

        public static void NextFrame(Action action) => Add(() => { action(); return true; });

        static void Run()
        {
            foreach (var poll in polls.ToArray())
            {
                bool done;
                try { done = poll(); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) polls.Remove(poll);
            }
        }
    }
}
