using System.Collections.Generic;
using UnityEngine;

// Executes the given function with a delay in realtime (independent of timescale),
// the executions are checked for in OnGUI
public class RealtimeDelayDelegator : MonoBehaviourSingleton<RealtimeDelayDelegator>
{
    public class PlannedAction
    {
        public float executionTime;
        public Action action;
    }

    public delegate void Action();

    private List<PlannedAction> plannedActions = new List<PlannedAction>();

    /// <summary>
    /// Timed with realtimeSinceStartup, so time scale and pausing do not delay it. A delay of zero
    /// or less runs on the next OnGUI pass.
    /// </summary>
    public void Plan(float delay, Action action)
    {
        plannedActions.Add(new PlannedAction { executionTime = Time.realtimeSinceStartup + delay, action = action });
    }

    /// <summary>
    /// An action is removed before it runs, so it runs only once even though OnGUI can be called
    /// several times per frame, and once even when it throws. The index advances only when nothing
    /// was removed.
    /// </summary>
    private void OnGUI()
    {
        int i = 0;
        while (i < plannedActions.Count)
        {
            PlannedAction action = plannedActions[i];
            if (Time.realtimeSinceStartup > action.executionTime)
            {
                plannedActions.RemoveAt(i);
                action.action.Invoke();
            }
            else
            {
                ++i;
            }
        }
    }
}
