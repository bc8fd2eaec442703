// Stand-in for the game-services plugin's event dispatcher and event (CEvent): named listeners called in the order added.
using System;
using System.Collections.Generic;

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

public class CEvent
{
	public string name;
	public object data;
	public object dispatcher;

	public CEvent(string name, object data, object dispatcher)
	{
		this.name = name;
		this.data = data;
		this.dispatcher = dispatcher;
	}
}

public class EventDispatcherBase
{
	private readonly object owner;
	private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	public EventDispatcherBase() { owner = this; }
	public EventDispatcherBase(object owner) { this.owner = owner; }

	public void addEventListener(string eventName, EventHandlerFunction handler) { Add(eventName, handler); }
	public void addEventListener(string eventName, DataEventHandlerFunction handler) { Add(eventName, handler); }
	public void removeEventListener(string eventName, EventHandlerFunction handler) { Remove(eventName, handler); }
	public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Remove(eventName, handler); }

	public void clearEvents()
	{
		listeners.Clear();
	}

	public void dispatch(string eventName, object data = null)
	{
		List<Delegate> list;
		if (!listeners.TryGetValue(eventName, out list)) return;
		CEvent e = new CEvent(eventName, data, owner);
		// A copy, so a handler may remove itself while the event is delivered.
		foreach (Delegate d in list.ToArray())
		{
			if (d is EventHandlerFunction) ((EventHandlerFunction)d)();
			else ((DataEventHandlerFunction)d)(e);
		}
	}

	private void Add(string eventName, Delegate handler)
	{
		List<Delegate> list;
		if (!listeners.TryGetValue(eventName, out list)) listeners[eventName] = list = new List<Delegate>();
		list.Add(handler);
	}

	private void Remove(string eventName, Delegate handler)
	{
		List<Delegate> list;
		if (listeners.TryGetValue(eventName, out list)) list.Remove(handler);
	}
}
