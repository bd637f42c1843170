// Stand-in for the timer library (Timer): a delayed (or repeating) callback on the engine stand-in's frame clock
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    static readonly List<Timer> timers = new List<Timer>();

    readonly float duration;
    readonly Action onComplete;
    readonly Action<float> onUpdate;
    readonly bool isLooped;
    readonly MonoBehaviour owner;
    float elapsed;
    bool isDone;

    static Timer()
    {
        EngineHost.OnFrame += Tick;
    }

    Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped, MonoBehaviour owner)
    {
        this.duration = duration;
        this.onComplete = onComplete;
        this.onUpdate = onUpdate;
        this.isLooped = isLooped;
        this.owner = owner;
    }

    // Fires on the first frame at or past duration (the next frame when it is 0). The frame clock has
    // no time scale, so real time and game time are the same here.
    public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null, bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
    {
        Timer timer = new Timer(duration, onComplete, onUpdate, isLooped, autoDestroyOwner);
        timers.Add(timer);
        return timer;
    }

    public void Cancel()
    {
        isDone = true;
    }

    static void Tick()
    {
        foreach (Timer timer in timers.ToArray()) timer.Update();
        timers.RemoveAll(t => t.isDone);
    }

    void Update()
    {
        if (isDone) return;
        // A timer dies with its owner.
        if ((object)owner != null && owner == null)
        {
            isDone = true;
            return;
        }
        elapsed += Time.deltaTime;
        if (onUpdate != null) onUpdate(elapsed);
        if (elapsed < duration) return;
        if (isLooped) elapsed -= duration;
        else isDone = true;
        if (onComplete != null) onComplete();
    }
}
