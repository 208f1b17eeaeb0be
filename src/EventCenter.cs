/*
 * Keeps one multicast delegate per event type. Adding combines a callback into it; removing takes
 * one out and drops the entry once none is left. Broadcast casts the stored delegate to the Action
 * of its own argument count and calls it. The table is static, so listeners stay across scenes
 * until removed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件中心：按事件类型添加、移除和广播监听，支持 0、1、2 个参数。
/// 移除未添加的监听不做任何事；没有监听的广播也不做任何事。
/// </summary>
public static class EventCenter
{
    private static Dictionary<EGameEvent, Delegate> m_EventTable = new Dictionary<EGameEvent, Delegate>();

    private static void OnListenerAdding(EGameEvent eventType, Delegate callBack)
    {
        m_EventTable.TryGetValue(eventType, out Delegate d);
        // With no entry, d is null and Combine returns the callback alone. Combining callbacks of
        // different Action types for one event throws ArgumentException.
        m_EventTable[eventType] = Delegate.Combine(d, callBack);
    }

    private static void OnListenerRemoving(EGameEvent eventType, Delegate callBack)
    {
        if (!m_EventTable.TryGetValue(eventType, out Delegate d))
        {
            return;
        }
        // Remove takes out the last matching callback; an unknown one leaves d unchanged.
        d = Delegate.Remove(d, callBack);
        if (d == null)
        {
            m_EventTable.Remove(eventType);
        }
        else
        {
            m_EventTable[eventType] = d;
        }
    }

    public static void AddListener(EGameEvent eventType, Action callBack) { OnListenerAdding(eventType, callBack); }
    public static void AddListener<T>(EGameEvent eventType, Action<T> callBack) { OnListenerAdding(eventType, callBack); }
    public static void AddListener<T, X>(EGameEvent eventType, Action<T, X> callBack) { OnListenerAdding(eventType, callBack); }

    public static void RemoveListener(EGameEvent eventType, Action callBack) { OnListenerRemoving(eventType, callBack); }
    public static void RemoveListener<T>(EGameEvent eventType, Action<T> callBack) { OnListenerRemoving(eventType, callBack); }
    public static void RemoveListener<T, X>(EGameEvent eventType, Action<T, X> callBack) { OnListenerRemoving(eventType, callBack); }

    public static void Broadcast(EGameEvent eventType)
    {
        // Delegates are immutable, so a handler adding or removing listeners during a broadcast
        // changes only later broadcasts.
        if (m_EventTable.TryGetValue(eventType, out Delegate d))
        {
            ((Action)d)();
        }
    }

    public static void Broadcast<T>(EGameEvent eventType, T arg)
    {
        // If the stored delegate was built from other type arguments, this cast throws
        // InvalidCastException.
        if (m_EventTable.TryGetValue(eventType, out Delegate d))
        {
            ((Action<T>)d)(arg);
        }
    }

    public static void Broadcast<T, X>(EGameEvent eventType, T arg1, X arg2)
    {
        if (m_EventTable.TryGetValue(eventType, out Delegate d))
        {
            ((Action<T, X>)d)(arg1, arg2);
        }
    }
}
