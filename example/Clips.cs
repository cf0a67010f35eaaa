// The example host's animation clips: no clip plays on the stand-in, so when a script sets a
// trigger or turns a bool on, the host fires the animation events that the clip would hold, after
// the clip's length.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Clips
{
    private class Rule
    {
        public Animator animator;       // null: any animator the event finds its script on
        public string parameter;
        public float length;
        public Func<Animator, Action> eventFor;
    }

    private static readonly List<Rule> rules = new List<Rule>();
    private static readonly List<KeyValuePair<float, Action>> due = new List<KeyValuePair<float, Action>>();

    public static void Listen()
    {
        rules.Clear();
        due.Clear();
        EngineHost.animatorTriggered -= Triggered;
        EngineHost.animatorTriggered += Triggered;
    }

    /// <summary>
    /// This animator's clip for the parameter ends with the event.
    /// </summary>
    public static void On(Animator animator, string parameter, float length, Action animationEvent)
    {
        rules.Add(new Rule { animator = animator, parameter = parameter, length = length, eventFor = delegate { return animationEvent; } });
    }

    /// <summary>
    /// Every animator's clip for the parameter ends with the event that eventFor finds on it (null
    /// where the animator's object holds no such event).
    /// </summary>
    public static void On(string parameter, float length, Func<Animator, Action> eventFor)
    {
        rules.Add(new Rule { parameter = parameter, length = length, eventFor = eventFor });
    }

    public static void After(float seconds, Action action)
    {
        due.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
    }

    private static void Triggered(Animator animator, string parameter)
    {
        foreach (Rule rule in rules.ToArray())
        {
            if (rule.parameter == parameter && (rule.animator == null ? !ReferenceEquals(animator, null) : ReferenceEquals(rule.animator, animator)))
            {
                Action animationEvent = rule.eventFor(animator);
                if (animationEvent != null)
                {
                    After(rule.length, animationEvent);
                }
            }
        }
    }

    /// <summary>
    /// Fires the events whose time has come; an event whose object is gone by then is dropped.
    /// </summary>
    public static void RunDue()
    {
        for (int i = 0; i < due.Count; i++)
        {
            if (due[i].Key <= Time.time + 1e-4f)
            {
                Action action = due[i].Value;
                due.RemoveAt(i--);
                MonoBehaviour target = action.Target as MonoBehaviour;
                if (!ReferenceEquals(target, null) && target == null)
                {
                    continue;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
