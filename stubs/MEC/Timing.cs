// Stand-in for More Effective Coroutines (MovementEffects.Timing): a scheduler of IEnumerator<float> coroutines by segment and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MovementEffects
{
    public enum Segment { Update, FixedUpdate, LateUpdate, SlowUpdate }

    public struct CoroutineHandle
    {
        internal int id;
    }

    public static class Timing
    {
        class Routine
        {
            public int id;
            public IEnumerator<float> body;
            public Segment segment;
            public string tag;
            public float resumeAt;
            public int waitFor;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static int nextId = 1, pendingWait;
        static bool paused;

        static Timing()
        {
            // Update, LateUpdate and SlowUpdate routines share one pass here, in the order they
            // were added, and SlowUpdate routines are checked on every step; MEC runs Update and
            // LateUpdate routines in Unity's Update and LateUpdate, and SlowUpdate about seven
            // times a second by default.
            Engine.Step += () => Run(Segment.Update, Segment.LateUpdate, Segment.SlowUpdate);
            Engine.FixedStep += () => Run(Segment.FixedUpdate);
            Engine.SceneUnloading += () => { routines.Clear(); paused = false; };
        }

        static float Now(Segment segment) { return segment == Segment.SlowUpdate ? Time.realtimeSinceStartup : Time.time; }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) { return RunCoroutine(coroutine, Segment.Update, null); }
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag) { return RunCoroutine(coroutine, Segment.Update, tag); }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            var routine = new Routine { id = nextId++, body = coroutine, segment = segment, tag = tag };
            routines.Add(routine);
            Advance(routine);
            return new CoroutineHandle { id = routine.id };
        }

        /// <summary>The time to resume at: now plus the wait.</summary>
        public static float WaitForSeconds(float waitTime) { return Time.time + waitTime; }

        /// <summary>Makes the yielding coroutine wait until the other one has finished.</summary>
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            pendingWait = otherCoroutine.id;
            return float.NaN;
        }

        public static int KillCoroutines(CoroutineHandle handle) { return routines.RemoveAll(r => r.id == handle.id); }
        public static int KillCoroutines(string tag) { return routines.RemoveAll(r => r.tag == tag); }

        public static int PauseCoroutines()
        {
            paused = true;
            return routines.Count;
        }

        public static int ResumeCoroutines()
        {
            paused = false;
            return routines.Count;
        }

        static void Advance(Routine routine)
        {
            bool more;
            pendingWait = 0;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Errors.Add(e);
                Console.WriteLine("Exception in MEC coroutine: " + e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            float value = routine.body.Current;
            routine.waitFor = float.IsNaN(value) ? pendingWait : 0;
            // A time taken from Time.time is moved onto the segment's own clock.
            routine.resumeAt = float.IsNaN(value) ? 0 : routine.segment == Segment.SlowUpdate ? value - Time.time + Time.realtimeSinceStartup : value;
        }

        static void Run(params Segment[] segments)
        {
            if (paused) return;
            foreach (var routine in routines.Where(r => segments.Contains(r.segment)).ToList())
            {
                if (!routines.Contains(routine)) continue;
                if (routine.waitFor != 0 && routines.Any(r => r.id == routine.waitFor)) continue;
                if (Now(routine.segment) < routine.resumeAt) continue;
                Advance(routine);
            }
        }
    }
}
