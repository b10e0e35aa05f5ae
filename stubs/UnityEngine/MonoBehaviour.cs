// Stand-in for part of the Unity engine: MonoBehaviour with coroutines and InvokeRepeating, and the
// yield instructions the game uses. PlayerLoop.Frame resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool deferred;

        // Runs the routine up to its first yield before returning, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            PlayerLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        // Stops only coroutines started by method name; the game starts none that way, so as in
        // Unity this stops nothing.
        public void StopCoroutine(string methodName)
        {
        }

        // Calls the method every repeatRate seconds of game time, also while the object is inactive,
        // until the component is destroyed.
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Repeat { owner = this, method = methodName, due = PlayerLoop.time + time, rate = repeatRate });
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs as a nested routine).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private int frame;
        private double resumeAt;
        internal bool done;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool alive
        {
            get { return !done && !stopped && !owner.destroyed; }
        }

        internal bool atEndOfFrame
        {
            get { return alive && wait is WaitForEndOfFrame; }
        }

        // Ready in a later frame than the yield: null, WWW (always done) and the like at once,
        // WaitForSeconds once game time has caught up, a Coroutine once it has finished.
        internal bool ready
        {
            get
            {
                if (!alive || wait is WaitForEndOfFrame || frame >= PlayerLoop.frameCount)
                    return false;
                if (wait is WaitForSeconds)
                    return PlayerLoop.time >= resumeAt;
                if (wait is Coroutine c)
                    return !c.alive;
                return true;
            }
        }

        internal void Step()
        {
            while (stack.Count > 0 && alive)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    PlayerLoop.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                frame = PlayerLoop.frameCount;
                if (wait is WaitForSeconds w)
                    resumeAt = PlayerLoop.time + w.seconds;
                return;
            }
            done = true;
        }
    }
}
