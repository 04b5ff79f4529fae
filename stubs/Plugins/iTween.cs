// Stands in for the iTween tween library (plugin). It does the work: each tween is an iTween
// component on the tweened object, driven by its Update in game time (Time.deltaTime), so it holds
// while the object is inactive and ends with the object. Only what the game scripts call:
// MoveTo, FadeTo, Pause, Resume, Hash and the EaseType curves they name (plus the default one).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>Curves of progress over time. easeOutExpo is the one used when no easetype is given.</summary>
    public enum EaseType
    {
        linear,
        easeOutExpo
    }

    private string m_Method;
    private Hashtable m_Args;
    private float m_Time;
    private float m_Delay;
    private EaseType m_Ease;
    private float m_Clock;
    private bool m_TweenStarted;
    private bool m_Paused;
    private bool m_Stopped;

    // MoveTo
    private bool m_Local;
    private Vector3 m_From;
    private Vector3 m_To;

    // FadeTo
    private Renderer[] m_Renderers;
    private float[] m_FromAlpha;
    private float m_ToAlpha;

    /// <summary>
    /// Moves the object to "position" or to "x"/"y"/"z" (the other axes stay), in local space when
    /// "islocal" is true, over "time" seconds after "delay", calling back "onstart" and "oncomplete".
    /// It replaces the MoveTo the object is running.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "move");
    }

    /// <summary>Brings the alpha of the material colour of the object's and its children's renderers to "alpha".</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "fade");
    }

    /// <summary>Holds the object's tweens where they are.</summary>
    public static void Pause(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.m_Paused = true;
        }
    }

    /// <summary>Lets the object's held tweens go on.</summary>
    public static void Resume(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.m_Paused = false;
        }
    }

    /// <summary>Builds the argument table from name, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    private static void Launch(GameObject target, Hashtable args, string method)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.m_Method == method)
            {
                running.Stop();
            }
        }

        iTween tween = target.AddComponent<iTween>();
        tween.m_Method = method;
        tween.m_Args = args;
        tween.m_Time = Number(args, "time", 1f);
        tween.m_Delay = Number(args, "delay", 0f);
        tween.m_Ease = args["easetype"] is EaseType ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        tween.m_Local = args["islocal"] is bool && (bool)args["islocal"];
        tween.m_ToAlpha = Number(args, "alpha", 0f);
    }

    private static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private void Stop()
    {
        if (!m_Stopped)
        {
            m_Stopped = true;
            Destroy(this);
        }
    }

    void Update()
    {
        if (m_Stopped || m_Paused)
        {
            return;
        }

        m_Clock += Time.deltaTime;
        if (m_Clock < m_Delay)
        {
            return;
        }

        if (!m_TweenStarted)
        {
            m_TweenStarted = true;
            Begin();
            Send("onstart");
            if (m_Stopped)
            {
                return;
            }
        }

        float progress = m_Time > 0f ? Mathf.Clamp01((m_Clock - m_Delay) / m_Time) : 1f;
        Apply(progress >= 1f ? 1f : Ease(progress));

        if (progress >= 1f)
        {
            m_Stopped = true;
            Send("oncomplete");
            if (this != null)
            {
                Destroy(this);
            }
        }
    }

    private void Begin()
    {
        if (m_Method == "move")
        {
            m_From = m_Local ? transform.localPosition : transform.position;
            m_To = m_Args["position"] is Vector3 ? (Vector3)m_Args["position"] : m_From;
            m_To.x = Number(m_Args, "x", m_To.x);
            m_To.y = Number(m_Args, "y", m_To.y);
            m_To.z = Number(m_Args, "z", m_To.z);
        }
        else
        {
            m_Renderers = GetComponentsInChildren<Renderer>();
            m_FromAlpha = new float[m_Renderers.Length];
            for (int i = 0; i < m_Renderers.Length; i++)
            {
                m_FromAlpha[i] = m_Renderers[i].material.color.a;
            }
        }
    }

    private void Apply(float amount)
    {
        if (m_Method == "move")
        {
            Vector3 position = m_From + (m_To - m_From) * amount;
            if (m_Local)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
            return;
        }

        for (int i = 0; i < m_Renderers.Length; i++)
        {
            if (m_Renderers[i] == null)
            {
                continue;
            }
            Color color = m_Renderers[i].material.color;
            color.a = m_FromAlpha[i] + (m_ToAlpha - m_FromAlpha[i]) * amount;
            m_Renderers[i].material.color = color;
        }
    }

    private float Ease(float t)
    {
        switch (m_Ease)
        {
            case EaseType.linear:
                return t;
            default:
                return 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    /// <summary>Sends the callback named under key to key+"target" (default this object) with key+"params".</summary>
    private void Send(string key)
    {
        string message = m_Args[key] as string;
        if (message == null)
        {
            return;
        }

        GameObject receiver = m_Args.ContainsKey(key + "target") ? m_Args[key + "target"] as GameObject : gameObject;
        if (receiver == null)
        {
            return;
        }

        if (m_Args.ContainsKey(key + "params"))
        {
            receiver.SendMessage(message, m_Args[key + "params"], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
}
