using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public enum E_EventType
{
    E_PlayerDead,
}

/// <summary>
/// Keeps the listeners of each event type and calls them when that event is triggered.
/// </summary>
public class EventCenter : SingletonMono<EventCenter>
{
    private Dictionary<E_EventType, UnityAction> eventDic = new Dictionary<E_EventType, UnityAction>();

    public void AddEventListener(E_EventType eventType, UnityAction action)
    {
        if (eventDic.ContainsKey(eventType))
            eventDic[eventType] += action;
        else
            eventDic.Add(eventType, action);
    }

    public void EventTrigger(E_EventType eventType)
    {
        if (eventDic.ContainsKey(eventType))
            eventDic[eventType]();
    }
}
