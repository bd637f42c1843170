using System;
using System.Collections.Generic;
using Pelvavik;

/// <summary>
/// UI events by id: a dispatch calls every listener of that id at once, in the order they were added.
/// </summary>
public class HUIEventManager : Singleton<HUIEventManager>
{
    private readonly Dictionary<enUIEventID, List<Action<HUIEvent>>> listeners = new Dictionary<enUIEventID, List<Action<HUIEvent>>>();

    public void AddUIEventListener(enUIEventID eventId, Action<HUIEvent> listener)
    {
        List<Action<HUIEvent>> list;
        if (!listeners.TryGetValue(eventId, out list))
        {
            list = new List<Action<HUIEvent>>();
            listeners[eventId] = list;
        }
        list.Add(listener);
    }

    public void RemoveUIEventListener(enUIEventID eventId, Action<HUIEvent> listener)
    {
        List<Action<HUIEvent>> list;
        if (listeners.TryGetValue(eventId, out list))
        {
            list.Remove(listener);
        }
    }

    public void DispatchUIEvent(enUIEventID eventId)
    {
        DispatchUIEvent(eventId, default(stUIEventParams));
    }

    public void DispatchUIEvent(enUIEventID eventId, stUIEventParams eventParams)
    {
        List<Action<HUIEvent>> list;
        if (!listeners.TryGetValue(eventId, out list))
        {
            return;
        }
        HUIEvent uiEvent = new HUIEvent { m_eventParams = eventParams };
        // A copy, since a listener may add or remove listeners while it runs.
        foreach (Action<HUIEvent> listener in list.ToArray())
        {
            listener(uiEvent);
        }
    }
}
