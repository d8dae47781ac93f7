// Stand-in for the Messenger event system: listeners registered by event name.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Messenger {
	static readonly Dictionary<string, Action> listeners = new Dictionary<string, Action>();

	static Messenger() {
		Engine.Resetting += listeners.Clear;
	}

	public static void AddListener(string eventType, Action handler) {
		Action current;
		listeners.TryGetValue(eventType, out current);
		listeners[eventType] = current + handler;
	}

	public static void RemoveListener(string eventType, Action handler) {
		Action current;
		if (!listeners.TryGetValue(eventType, out current)) return;
		current -= handler;
		if (current == null) listeners.Remove(eventType);
		else listeners[eventType] = current;
	}
}
