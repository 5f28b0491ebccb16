/*
 * Lets code hand actions to the main thread through static queues that this component's Update
 * drains every frame. Plain actions run at once in queue order, and each delayed one starts a
 * coroutine that waits the given scaled seconds. Nothing runs unless an active instance of the
 * component exists in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BranoLio
{
    public class DoOnMainThread : MonoBehaviour
    {
        public static readonly Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();
        public static readonly Queue<DelayedAction> DelayedOnMainThread = new Queue<DelayedAction>();

        public class DelayedAction
        {
            public Action _action { get; }
            public float _delay { get; }
            public DelayedAction(Action act, float dey)
            {
                _action = act;
                _delay = dey;
            }
        }

        public void Update()
        {
            // The loop checks Count again on each pass, so an action queued while the queue drains
            // still runs in the same frame.
            while (ExecuteOnMainThread.Count > 0)
            {
                ExecuteOnMainThread.Dequeue().Invoke();
            }
            while (DelayedOnMainThread.Count > 0)
            {
                DelayedAction act = DelayedOnMainThread.Dequeue();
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
