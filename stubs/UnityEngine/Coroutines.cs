// Stands in for Unity's coroutine scheduler and yield instructions (WaitForSeconds, WaitForEndOfFrame, nested coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int kind;            // 0 next frame, 1 seconds, 2 end of frame, 3 waiting on another coroutine
        internal int resumeFrame;
        internal double resumeAt;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (Object.IsNull(owner) || owner.gameObject == null || !owner.gameObject.live || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            all.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Engine.LogException(e); Finish(c); return; }
            if (c.done) return;
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            int frame = Time.frameCount;
            c.kind = 0; c.resumeFrame = frame + 1;
            // Only four kinds of yielded value are handled; anything else, WaitForFixedUpdate
            // included, resumes on the next frame, whereas Unity resumes WaitForFixedUpdate after
            // the next physics step.
            switch (y)
            {
                case WaitForSeconds w:
                    c.kind = 1; c.resumeAt = Time.timeD + w.seconds; break;
                case WaitForEndOfFrame _:
                    c.kind = 2; c.resumeFrame = Engine.inFrame && !Engine.eofPassed ? frame : frame + 1; break;
                case Coroutine other:
                    if (!other.done) { c.kind = 3; other.waiters.Add(c); }
                    break;
                case IEnumerator nested:
                    var child = new Coroutine { owner = c.owner, routine = nested };
                    all.Add(child);
                    c.kind = 3; child.waiters.Add(c);
                    Step(child);
                    break;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            all.Remove(c);
            foreach (Coroutine w in c.waiters.ToArray()) if (!w.done && w.kind == 3) Step(w);
            c.waiters.Clear();
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done) continue;
                if (Object.IsNull(c.owner)) { c.done = true; all.Remove(c); continue; }
                if (c.kind == 3 || Time.frameCount < c.resumeFrame) continue;
                if (endOfFrame != (c.kind == 2)) continue;
                if (c.kind == 1 && Time.timeD + 1e-6 < c.resumeAt) continue;
                Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> pred)
        {
            foreach (Coroutine c in all.ToArray())
                if (ReferenceEquals(c.owner, owner) && pred(c)) { c.done = true; all.Remove(c); }
        }

        internal static void StopObject(GameObject go)
        {
            foreach (Coroutine c in all.ToArray())
                if (c.owner != null && ReferenceEquals(c.owner.gameObject, go)) { c.done = true; all.Remove(c); }
        }

        internal static void Clear() { foreach (Coroutine c in all) c.done = true; all.Clear(); }
    }
}
