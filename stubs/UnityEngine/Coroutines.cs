// Stands in for Unity's coroutine handle and yield instructions; StandIn.Engine resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate { }

    /// <summary>
    /// Unlike Unity's WaitUntil, this one is not an IEnumerator, so only this engine's scheduler
    /// understands it.
    /// </summary>
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double at;
        internal long fixedMark;
        internal int frame;
        internal bool done;
        internal Coroutine() { }
    }
}
