using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls actions after a delay. While paused, pending calls neither count down nor fire.
/// </summary>
public class TimeUtils : MonoBehaviour
{
    public static TimeUtils instance;

    private class PendingCall
    {
        public Action action;
        public float timeLeft;
    }

    private List<PendingCall> calls = new List<PendingCall>();
    private bool paused = false;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (paused)
        {
            return;
        }

        List<PendingCall> ready = new List<PendingCall>();
        foreach (var call in calls)
        {
            call.timeLeft -= Time.deltaTime;
            if (call.timeLeft <= 0)
            {
                ready.Add(call);
            }
        }

        foreach (var call in ready)
        {
            // A call stopped by an earlier one is no longer in the list and does not fire.
            if (calls.Remove(call))
            {
                call.action();
            }
        }
    }

    public void CallLater(Action action, float seconds)
    {
        calls.Add(new PendingCall { action = action, timeLeft = seconds });
    }

    /// <summary>
    /// Removes every pending call of the action.
    /// </summary>
    public void StopCallLater(Action action)
    {
        calls.RemoveAll(call => call.action == action);
    }

    public void Pause(bool value)
    {
        paused = value;
    }
}
