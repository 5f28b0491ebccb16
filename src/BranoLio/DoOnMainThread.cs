/*
 * Lets code hand actions to the main thread through static queues that this component's Update
 * drains every frame. Plain actions run at once in queue order, and each delayed one starts a
 * coroutine that waits the given scaled seconds. Nothing runs unless an active instance of the
 * component exists in the scene.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
namespace BranoLio
{
    public class DoOnMainThread : MonoBehaviour
    {
        public static readonly ConcurrentQueue<System.Action> ExecuteOnMainThread = new ConcurrentQueue<System.Action>();
        public static readonly ConcurrentQueue<DelayedAction> DelayedOnMainThread = new ConcurrentQueue<DelayedAction>();

        public class DelayedAction
        {
            public Action _action { get; }
            public float _delay { get; }
            public DelayedAction(Action action, float delay)
            {
                _action = action;
                _delay = delay;
            }
        }

        public void Update()
        {
            // The queues are safe to fill from any thread. The loop tries the queue again on each
            // pass, so an action queued while the queue drains still runs in the same frame.
            while (ExecuteOnMainThread.TryDequeue(out var action))
            {
                action.Invoke();
            }
            while (DelayedOnMainThread.TryDequeue(out var act))
            {
                StartCoroutine(DelayedInvoke(act._action, act._delay));
            }

        }
        IEnumerator DelayedInvoke(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

    }

}
