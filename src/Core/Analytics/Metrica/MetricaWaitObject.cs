/*
 * Holds a queue of actions. A coroutine checks a predicate each frame and, once it is true, runs
 * the actions in the order they were added and destroys its own GameObject. Actions must therefore
 * be added before that frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Analytics.Metrica
{
    public class MetricaWaitObject : MonoBehaviour
    {
        private List<Action> allActionAfterWait = new List<Action>();

        public void StartWait(Func<bool> waitPredicate)
        {
            StartCoroutine(WaitCoroutine(waitPredicate));
        }

        private IEnumerator WaitCoroutine(Func<bool> waitPredicate)
        {
            yield return new WaitUntil(waitPredicate);
            foreach(var actionWaiting in allActionAfterWait)
            {
                actionWaiting();
            }
            Destroy(gameObject);
        }

        public void AddAction(Action afterWaitAction)
        {
            allActionAfterWait.Add(afterWaitAction);
        }
    }
}
